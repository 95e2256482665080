/*
 * Base for siege weapons. It provides touch aiming, the per-turn fire flag, the camera hand-off
 * after a shot and replacement with a wreck, while subclasses supply C_Shoot. Player.EndTurn
 * clears m_HaveFired.
 */
using UnityEngine;
using System.Collections;

public abstract class Weapon : GameItem
{

	public enum Type { Baliste, Catapulte, Trebuchet }
	public Type m_Type;

	public GameObject m_AmmoPrefab;
	public int m_AmmoCount;
	public GameObject m_newAmmo;
	public int m_ShootCost;
	public int m_ConstructCost;

	public bool m_HaveFired;

	public Transform m_Chassis;

	public Transform m_CameraTarget;
	public abstract IEnumerator C_Shoot();

	public float horizontalSpeed = 0.1f;

	void OnGUI()
	{
		
	}


	public void UpdateHorizontalOrientation()
	{
		// Rotates about the local z axis by the scaled Mouse X delta. The rotation happens only
		// after a touch's first frame, so the start of a touch never turns the weapon.
		float h = horizontalSpeed * Input.GetAxis("Mouse X");
		if (Input.touchCount > 0 && Input.touches[0].phase != TouchPhase.Began)
		{
			transform.Rotate(0, 0, h);
		}
	}

	public void SetCameraTravellingMode()
	{
		// Aims the camera at the opposing castle's travelling target and enters Travelling, which
		// stops PlayUpdate aiming in GameManager.
		CameraManager.s_Instance.m_PositionTarget = GameManager.s_Instance.m_CurrentPlayer == GameManager.s_Instance.m_Player1 ? GameManager.s_Instance.m_Player2.m_Castle.m_CameraTravellingTarget : GameManager.s_Instance.m_Player1.m_Castle.m_CameraTravellingTarget;
		GameManager.s_Instance.m_State = GameManager.State.Travelling;
	}


	public override GameItem CreateDestroyedItem()
	{
		// Works like Wall.CreateDestroyedItem, but takes the prefab from the weapon wreck table
		// and removes the weapon from its owner's weapon list.
		GameObject go = GameManager.s_Instance.m_DestroyedWeaponsPrefab[m_Type] as GameObject;
		GameItem newGameItem = (Instantiate(go, Vector3.zero, GameManager.s_Instance.m_CurrentPlayer == GameManager.s_Instance.m_Player1 ? go.transform.rotation : Quaternion.Euler(new Vector3(0,180,0)) * go.transform.rotation) as GameObject).GetComponent<GameItem>();
		
		newGameItem.m_xCurrentGridPosition = m_xCurrentGridPosition;
		newGameItem.m_yCurrentGridPosition = m_yCurrentGridPosition;
		newGameItem.m_xGridDimention = m_xGridDimention;
		newGameItem.m_yGridDimention = m_yGridDimention;

		newGameItem.transform.position = LevelManager.GetMapToWorldCoord(newGameItem.m_xCurrentGridPosition,newGameItem.m_yCurrentGridPosition);

		m_Owner.m_Weapons.Remove(this);
		Destroy(gameObject);

		return newGameItem;
	}
}
