/*
 * Swaps a wall for the prefab of its destroyed variant, found by m_Type. The grid position and
 * footprint are copied so that the wreck covers the same cells.
 */
using UnityEngine;

public class Wall : GameItem
{

	public enum Type {Small,Medium,Large}
	public Type m_Type;

	public override GameItem CreateDestroyedItem()
	{
		GameObject go = GameManager.s_Instance.m_DestroyedWallsPrefab[m_Type] as GameObject;
		GameItem newGameItem = (Instantiate(go, Vector3.zero, GameManager.s_Instance.m_CurrentPlayer == GameManager.s_Instance.m_Player1 ? go.transform.rotation : Quaternion.Euler(new Vector3(0,180,0)) * go.transform.rotation) as GameObject).GetComponent<GameItem>();
		
		newGameItem.m_xCurrentGridPosition = m_xCurrentGridPosition;
		newGameItem.m_yCurrentGridPosition = m_yCurrentGridPosition;
		newGameItem.m_xGridDimention = m_xGridDimention;
		newGameItem.m_yGridDimention = m_yGridDimention;

		newGameItem.transform.position = LevelManager.GetMapToWorldCoord(newGameItem.m_xCurrentGridPosition,newGameItem.m_yCurrentGridPosition);
		
		// Removed from its owner's list before it is destroyed, so the occupancy and edit-plane
		// loops no longer visit it.
		m_Owner.m_Walls.Remove(this);
		Destroy(gameObject);
		return newGameItem;
	}
}
