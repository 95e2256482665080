using UnityEngine;


/// <summary>
/// Game item. Extend my a weapon or a wall class
/// </summary>
public abstract class GameItem : MonoBehaviour
{
    //Current position
    public int m_xCurrentGridPosition;
    public int m_yCurrentGridPosition;
	
	//Saved position
	public int m_xSavedGridPosition;
	public int m_ySavedGridPosition;

    public int m_xGridDimention;
    public int m_yGridDimention;

    public int m_PV;//Vie
    public int m_FireCost;//Cout de PA pour le tir
    public int m_PlacementCost;//Cout de PA pour le placement

    public int m_MaxMovement;//Deplacement MAX en Nb de case

    public Player m_Owner;
    public GameObject m_EditPlane;

    public static int m_LayerMask = 512;

    public bool m_JustPlaced = true;
    void OnCollisionEnter(Collision collision)
    {
        // Only ammo hits on an item that is still alive count.
        if (collision.transform.tag != Ammo.m_Tag || m_PV <= 0)
        {
            return;
        }

        Ammo _currentAmmo = collision.transform.GetComponent<Ammo>();

        //If this our ammo
        if(_currentAmmo.m_Launcher == this)
        {
            return;
        }

        m_PV -= _currentAmmo.m_damageAmount;
        // Zeroing the damage means one projectile damages at most one item once.
        _currentAmmo.m_damageAmount = 0;
        _currentAmmo.GetComponent<MeshCollider>().enabled = true;

        // The destroyed record is added only on the hit that takes health to zero or below, since
        // dead items return early.
        if (m_PV <= 0)
        {
            GameManager.s_Instance.m_DestroyedItems.Add(CreateDestroyedItem());
        }
    }
    public abstract GameItem CreateDestroyedItem();

    void Awake()
    {
        if (m_EditPlane)
        {
            // Grid x maps to the plane's z scale and grid y to its x scale, as for the castle.
            m_EditPlane.transform.localScale = new Vector3(
                m_yGridDimention,
                1,
                m_xGridDimention);
        }
    }
}
