/*
 * Holds one player's castle, weapons, walls, action points and rectangular build zone, given in
 * grid cells by position and dimension. GameManager checks placement against the zone and movement
 * against the positions recorded by SaveItemsPosition. It calls EndTurn to refill the action
 * points and clear the per-turn flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
	public int m_XGridPosition, m_YGridPosition;
	public int m_XGridDimension, m_YGridDimension;

	public Castle m_Castle;

	public List<Weapon> m_Weapons = new List<Weapon>();
	public List<Wall> m_Walls = new List<Wall>();

	public int m_CurrentAP;
	public static int m_MaxTurnAP = 15;

	/// <summary>
	/// Reads GameManager.s_Instance, so it must run after that is assigned. Player 1's castle is
	/// turned 180 degrees, the opposite of the item rotation in CreateGameItem.
	/// </summary>
	public void InitPlayerCastle(int xPos, int yPos)
	{
		m_Castle = (Instantiate(
				Resources.Load<GameObject>("Prefabs/Castle"),
				Vector3.zero,
				this == GameManager.s_Instance.m_Player1 ? Quaternion.Euler(new Vector3(0, 180, 0)) : Quaternion.identity) as GameObject).GetComponent<Castle>();

		m_Castle.SetRandomPosition(xPos, yPos);
		m_Castle.InitCastle();
	}

	public void EndTurn()
	{
		// Resets the action points to the maximum instead of adding to them.
		m_CurrentAP = m_MaxTurnAP;

		foreach (Weapon item in m_Weapons)
		{
			item.m_HaveFired = false;
			item.m_JustPlaced = false;
		}

		foreach (Wall item in m_Walls)
		{
			item.m_JustPlaced = false;
		}
	}

	public bool ValidGameItemPosition(int x, int y, int dx, int dy)
	{
		// Example: a zone that starts at x 10 with size 20 and an item with dx 3 accepts x from 11
		// to 28.
		return x - dx / 2 >= m_XGridPosition && x + dx / 2 < m_XGridPosition + m_XGridDimension &&
			y - dy / 2 >= m_YGridPosition && y + dy / 2 < m_YGridPosition + m_YGridDimension;
	}

	public void SaveItemsPosition()
	{
		foreach (Weapon item in m_Weapons)
		{
			item.m_xSavedGridPosition = item.m_xCurrentGridPosition;
			item.m_ySavedGridPosition = item.m_yCurrentGridPosition;
		}

		foreach (Wall item in m_Walls)
		{
			item.m_xSavedGridPosition = item.m_xCurrentGridPosition;
			item.m_ySavedGridPosition = item.m_yCurrentGridPosition;
		}
	}

	public bool ValidGameItemMovement(int x, int y, GameItem item)
	{
		// Measured from the saved position, with a strict limit on each axis. With m_MaxMovement
		// 6, the offset must stay under 3 cells on each axis.
		return Mathf.Abs(item.m_xSavedGridPosition - x) < item.m_MaxMovement / 2 && Mathf.Abs(item.m_ySavedGridPosition - y) < item.m_MaxMovement / 2;
	}
}
