/*
 * Holds the level's occupancy grid and converts between world positions and grid cells. The grid
 * is a jagged GridCase array indexed [x][y] and sized m_xDimention by m_yDimention.
 * InitLevelManager must build it before any static helper runs, since those helpers read
 * s_Instance and m_MatriceMap. Grid x follows world z and grid y follows world x, one unit per
 * cell, centred on the object's position. Items cover a footprint centred on their cell.
 * UpdateMatrice rebuilds occupancy from every item, while SetGridUsedArea changes a single
 * footprint.
 */
using UnityEngine;

public class GridCase
{
	public int m_xPosition, m_yPosition;
	/// <summary>
	/// Every cell starts out empty.
	/// </summary>
	public bool m_Empty = true;

	public static GridCase NewGrid(int x, int y)
	{
		return new GridCase() { m_xPosition = x, m_yPosition = y };
	}
}

public class LevelManager : MonoBehaviour
{
	private static LevelManager s_Instance;
	public int m_xDimention, m_yDimention;

	private GridCase[][] m_MatriceMap;

	/// <summary>
	/// Layer 8, hit by the cursor raycast on the level surface.
	/// </summary>
	public int m_LayerMask = 1 << 8;

	public static LevelManager Instance
	{
		get
		{
			if (s_Instance == null)
				s_Instance = FindObjectOfType(typeof(LevelManager)) as LevelManager;

			return s_Instance;
		}
	}

	public void InitLevelManager()
	{
		// Scales the level object by the grid size.
		transform.localScale = new Vector3(m_xDimention, 1, m_yDimention);

		if (s_Instance == null)
			s_Instance = FindObjectOfType(typeof(LevelManager)) as LevelManager;

		InitMatrice();
	}

	private void InitMatrice()
	{
		m_MatriceMap = new GridCase[m_xDimention][];

		for (int i = 0; i < m_xDimention; i++)
		{
			m_MatriceMap[i] = new GridCase[m_yDimention];

			for (int j = 0; j < m_yDimention; j++)
			{
				m_MatriceMap[i][j] = GridCase.NewGrid(i, j);
			}
		}
	}

	public static void GetWorldToMapCoord(Vector3 WorldPosition, out int xPosition, out int yPosition)
	{
		// Example: with a 100 by 60 level at the origin, the world point z 10.7, x 3.2 gives x =
		// (int)(10.7 - 0.5 + 50) = 60 and y = (int)(3.2 - 0.5 + 30) = 32.
		xPosition = (int)(WorldPosition.z - 0.5f - s_Instance.transform.position.z + s_Instance.m_xDimention / 2);
		yPosition = (int)(WorldPosition.x - 0.5f - s_Instance.transform.position.x + s_Instance.m_yDimention / 2);
	}

	public static Vector3 GetMapToWorldCoord(int xPosition, int yPosition)
	{
		// The inverse returns the centre of the cell: cell 60, 32 maps back to x 2.5, z 10.5.
		return new Vector3(yPosition + s_Instance.transform.position.x - s_Instance.m_yDimention / 2 + 0.5f,
		                   0,
		                   xPosition + s_Instance.transform.position.z - s_Instance.m_xDimention / 2 + 0.5f);
	}

	public static Vector3 GetLevelCursorPosition()
	{
		// If the ray misses, Vector3.back is returned and converted to a cell like any other
		// point.
		Vector3 pos = Vector3.back;
		
		RaycastHit hit;
		if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.touches[0].position), out hit, 1000f, s_Instance.m_LayerMask))
		{
			pos = hit.point;
		}

		return pos;
	}

	public static bool CheckAreaFree(int x, int y, int xDim, int yDim)
	{
		// The footprint runs from -dim/2 to +dim/2 inclusive. A dimension of 3 covers cells -1 to
		// 1, while a dimension of 4 covers -2 to 2. Any cell off the map makes the area count as
		// not free.
		for (int i = -xDim / 2; i <= xDim / 2; i++)
		{
			for (int j = -yDim / 2; j <= yDim / 2; j++)
			{
				if (s_Instance.IsPointInMap(x + i, y + j))
				{
					if (!s_Instance.m_MatriceMap[x + i][y + j].m_Empty) return false;
				}
				else
				{
					return false;
				}

			}
		}

		return true;
	}

	public static void SetGridUsedArea(int x, int y, int xDim, int yDim, bool used)
	{
		for (int i = -xDim / 2; i <= xDim / 2; i++)
		{
			for (int j = -yDim / 2; j <= yDim / 2; j++)
			{
				// Cells that fall off the map are skipped without any error.
				if (s_Instance.IsPointInMap(x + i, y + j)) s_Instance.m_MatriceMap[x + i][y + j].m_Empty = !used;
			}
		}
	}

	public bool IsPointInMap(int x, int y)
	{
		return !(x < 0 || x > m_xDimention - 1 || y < 0 || y > m_yDimention - 1);
	}

	/// <summary>
	/// Has no bounds check, so every footprint, castles and wrecks included, must lie inside the
	/// map.
	/// </summary>
	public void UpdateMatrice()
	{
		//Reset matrice
		for (int i = 0; i < m_xDimention; i++)
		{
			for (int j = 0; j < m_yDimention; j++)
			{
				m_MatriceMap[i][j].m_Empty = true;
			}
		}

		foreach (Weapon item in GameManager.s_Instance.m_Player1.m_Weapons)
		{
			for (int i = -item.m_xGridDimention / 2; i <= item.m_xGridDimention / 2; i++)
			{
				for (int j = -item.m_yGridDimention / 2; j <= item.m_yGridDimention / 2; j++)
				{
					m_MatriceMap[item.m_xCurrentGridPosition + i][item.m_yCurrentGridPosition + j].m_Empty = false;
				}
			}
		}

		foreach (Weapon item in GameManager.s_Instance.m_Player2.m_Weapons)
		{
			for (int i = -item.m_xGridDimention / 2; i <= item.m_xGridDimention / 2; i++)
			{
				for (int j = -item.m_yGridDimention / 2; j <= item.m_yGridDimention / 2; j++)
				{
					m_MatriceMap[item.m_xCurrentGridPosition + i][item.m_yCurrentGridPosition + j].m_Empty = false;
				}
			}
		}

		foreach (Wall item in GameManager.s_Instance.m_Player1.m_Walls)
		{
			for (int i = -item.m_xGridDimention / 2; i <= item.m_xGridDimention / 2; i++)
			{
				for (int j = -item.m_yGridDimention / 2; j <= item.m_yGridDimention / 2; j++)
				{
					m_MatriceMap[item.m_xCurrentGridPosition + i][item.m_yCurrentGridPosition + j].m_Empty = false;
				}
			}
		}

		foreach (Wall item in GameManager.s_Instance.m_Player2.m_Walls)
		{
			for (int i = -item.m_xGridDimention / 2; i <= item.m_xGridDimention / 2; i++)
			{
				for (int j = -item.m_yGridDimention / 2; j <= item.m_yGridDimention / 2; j++)
				{
					m_MatriceMap[item.m_xCurrentGridPosition + i][item.m_yCurrentGridPosition + j].m_Empty = false;
				}
			}
		}

		Castle castle;
		castle = GameManager.s_Instance.m_Player1.m_Castle;
		for (int i = -castle.m_xGridDimention / 2; i <= castle.m_xGridDimention / 2; i++)
		{
			for (int j = -castle.m_yGridDimention / 2; j <= castle.m_yGridDimention / 2; j++)
			{
				// Castles use m_xGridPosition and m_yGridPosition, not a current grid position.
				m_MatriceMap[castle.m_xGridPosition + i][castle.m_yGridPosition + j].m_Empty = false;
			}
		}

		castle = GameManager.s_Instance.m_Player2.m_Castle;
		for (int i = -castle.m_xGridDimention / 2; i <= castle.m_xGridDimention / 2; i++)
		{
			for (int j = -castle.m_yGridDimention / 2; j <= castle.m_yGridDimention / 2; j++)
			{
				m_MatriceMap[castle.m_xGridPosition + i][castle.m_yGridPosition + j].m_Empty = false;
			}
		}

		foreach (GameItem item in GameManager.s_Instance.m_DestroyedItems)
		{
			for (int i = -item.m_xGridDimention / 2; i <= item.m_xGridDimention / 2; i++)
			{
				for (int j = -item.m_yGridDimention / 2; j <= item.m_yGridDimention / 2; j++)
				{
					m_MatriceMap[item.m_xCurrentGridPosition + i][item.m_yCurrentGridPosition + j].m_Empty = false;
				}
			}
		}
	}
}
