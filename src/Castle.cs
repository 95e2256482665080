/*
 * Castle made of physics rocks placed on the level grid. InitCastle runs first: it counts every
 * child Rigidbody, attaches a Rock to each and sizes the edit plane. Each frame Update lets every
 * Rock check itself and recomputes m_Destroyed from the share of rocks left. C_DrawCastle reveals
 * the renderers one per frame, and SetPhysics toggles all rocks between kinematic and simulated.
 */
using UnityEngine;
using System.Collections;

//Manage castle components
public class Castle : MonoBehaviour
{
	public int m_xGridPosition;
	public int m_yGridPosition;
	
	public int m_xGridDimention;
	public int m_yGridDimention;

    public int m_MaxCastleRocks;
    public int m_LeftCastleRocks;

    public int m_DestructionPercent = 75;
    public bool m_Destroyed;

    public GameObject m_EditPlane;
	
	public Transform m_CameraTravellingTarget;
	
	public void InitCastle()
	{
		Rigidbody[] rockTab = GetComponentsInChildren<Rigidbody>();
		
		foreach(Rigidbody currentRock in rockTab)
		{
			m_MaxCastleRocks++;	
			// Each Rock gets this castle as its owner, so rocks can report back to it.
			Rock roc = currentRock.transform.gameObject.AddComponent<Rock>();
			roc.InitRoc();
			roc.m_CastleOwner = this;
		}

	    m_LeftCastleRocks = m_MaxCastleRocks;

        if (m_EditPlane)
        {
            // The plane scale swaps axes, so world X takes the grid Y dimension and world Z takes
            // the grid X dimension.
            m_EditPlane.transform.localScale = new Vector3(
                m_yGridDimention,
                1,
                m_xGridDimention);
        }

	}

	public void SetRandomPosition(int xDefault, int yDefault)
	{
	    // Integer Random.Range excludes its max, hence the +1, which gives offsets of -40..40 in X
	    // and -65..65 in Y, both inclusive.
	    m_xGridPosition = xDefault + Random.Range(-40, 40+1);
        m_yGridPosition = yDefault + Random.Range(-65, 65+1);

        this.transform.position = LevelManager.GetMapToWorldCoord(m_xGridPosition, m_yGridPosition);
	}

    public IEnumerator C_DrawCastle()
    {
        MeshRenderer[] rocTab = GetComponentsInChildren<MeshRenderer>();
        int NotDrawedRock = rocTab.Length;

        while (NotDrawedRock > 0)
        {
            // startID equals the number already shown, so the inner loop enables exactly one
            // renderer per outer pass and then yields.
            int startID = rocTab.Length - NotDrawedRock;
            int roundId;
            for (roundId = startID; roundId < startID+1; roundId++)
            {
                if (roundId > rocTab.Length - 1)
                    yield return 0;

                rocTab[roundId].enabled = true;
                NotDrawedRock--;
            }
            
            yield return 0;

        }
    }

    void Update()
    {
        Rock[] rockTab = GetComponentsInChildren<Rock>();

        foreach (Rock currentRock in rockTab)
        {
            currentRock.CheckRoc();
        }


        // The threshold is 1 - percent/100, so 75 gives 0.25. With 100 rocks, 24 left counts as
        // destroyed but 25 left does not.
        m_Destroyed = ((float) m_LeftCastleRocks/m_MaxCastleRocks) < (1 - (m_DestructionPercent * 0.01));
    }

    public void SetPhysics(bool active)
    {
        Rigidbody[] rockTab = GetComponentsInChildren<Rigidbody>();

        foreach (Rigidbody currentRock in rockTab)
        {
            // Kinematic is the inverse of active, so SetPhysics(false) freezes every rock in
            // place.
            currentRock.isKinematic = !active;
        }
        
         
    }
}
