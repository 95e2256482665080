/*
 * Runs the two-player turn flow. A state machine in Update drives touch placement and dragging of
 * weapons and walls in Build and Edit, and weapon aiming in Play. Every frame it also checks
 * whether a castle has fallen. Awake fills the LevelManager grid, builds hashtables of intact and
 * destroyed prefabs keyed by their type enum, and spawns both castles. Placement passes through
 * LevelManager: the grid is rebuilt each build frame, then the touch point is converted to a cell
 * and checked against both the grid and the current player's zone. EndTurn swaps m_CurrentPlayer
 * and m_OtherPlayer, and both must be assigned before Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GameManager : MonoBehaviour
{

	public const int m_MovementCost = 1;

	/// <summary>
	/// Build and Edit share one update path. Travelling lasts while ammo flies and is left again by
	/// C_TravellingSecurity.
	/// </summary>
	public enum State { Menu, Build, Edit, Play, Travelling, End }
	/// <summary>
	/// Assigned in Awake only if still null.
	/// </summary>
	public static GameManager s_Instance;

	[Header("Game manager datas")]
	public State m_State;
	public bool m_GameStarted;
	/// <summary>
	/// LevelManager.UpdateMatrice marks these items' cells as occupied, so wrecks keep blocking
	/// placement.
	/// </summary>
	public List<GameItem> m_DestroyedItems;
	/// <summary>
	/// Keyed by Weapon.Type and read by Weapon.CreateDestroyedItem to find the wreck prefab.
	/// </summary>
	public Hashtable m_DestroyedWeaponsPrefab;
	/// <summary>
	/// Keyed by Wall.Type and read by Wall.CreateDestroyedItem.
	/// </summary>
	public Hashtable m_DestroyedWallsPrefab;

	//Players
	public Player m_Player1;
	public Player m_Player2;
	public Player m_CurrentPlayer;
	public Player m_OtherPlayer;

	//Weapons and Walls
	public GameObject m_CurrentGameItem;
	/// <summary>
	/// While set, the next touch that begins tries to place a new instance. CreateGameItem clears
	/// it, so each selection places at most one item.
	/// </summary>
	public GameObject m_NewGameItemPrefab;
	public Hashtable m_WeaponsPrefab;
	public Hashtable m_WallsPrefab;

	public float m_CurrentFireVelocityRatio;
	public Weapon m_CurrentWeapon;
	public float m_LastFireButtonHold;
	public GameObject m_CurrentAmmo;
	public IEnumerator m_TravellingSecurity;

	void Awake()
	{

		//Init Level
		LevelManager.Instance.InitLevelManager();

		//Assign instance
		if (s_Instance == null)
			s_Instance = FindObjectOfType(typeof(GameManager)) as GameManager;
		
		//Load weapons and walls prefabs
		m_WeaponsPrefab = new Hashtable();
		m_WallsPrefab = new Hashtable();
		foreach (GameObject go in Resources.LoadAll<GameObject>("Prefabs/Weapons"))
		{
			// Hashtable.Add throws on a duplicate key, so two prefabs in one folder with the same
			// m_Type make Awake fail.
			m_WeaponsPrefab.Add(go.GetComponent<Weapon>().m_Type, go);
		}
		
		foreach (GameObject go in Resources.LoadAll<GameObject>("Prefabs/Walls"))
		{
			m_WallsPrefab.Add(go.GetComponent<Wall>().m_Type, go);
		}

		//Init Player Castle
		m_Player1.InitPlayerCastle(m_Player1.m_XGridPosition + 75, m_Player1.m_YGridPosition + 100);
		m_Player2.InitPlayerCastle(LevelManager.Instance.m_xDimention - 75, LevelManager.Instance.m_yDimention - 100);

		//Init destroyed items
		m_DestroyedItems = new List<GameItem>();

		m_DestroyedWallsPrefab = new Hashtable();
		m_DestroyedWeaponsPrefab = new Hashtable();

		foreach( GameObject go in Resources.LoadAll<GameObject>("Prefabs/WeaponsDestroyed"))
		{
			m_DestroyedWeaponsPrefab.Add(go.GetComponent<Weapon>().m_Type, go);
		}

		foreach( GameObject go in Resources.LoadAll<GameObject>("Prefabs/WallsDestroyed"))
		{
			m_DestroyedWallsPrefab.Add(go.GetComponent<Wall>().m_Type, go);
		}

		//Set first Player's castle physics
		m_CurrentPlayer.m_Castle.SetPhysics(false);
	}

	void Update()
	{
		switch (m_State)
		{
			case State.Menu:
				DrawPlayerAssetPlanes(false);
				break;
			case State.Build:
			case State.Edit:
				BuildUpdate();
				DrawPlayerAssetPlanes(true);
				break;
			case State.Play:
				PlayUpdate();
				DrawPlayerAssetPlanes(false);
				break;
			case State.Travelling:
				DrawPlayerAssetPlanes(false);
				break;
			case State.End:
			default:
				break;

		}

		// Runs in every state, End included.
		CheckForWin();
	}


	void OnGUI()
	{
		GUIManager.Instance.GUIUpdate();
	}


	/// <summary>
	/// Shows and greys the edit planes of the current player's items only, and always hides the
	/// opponent's.
	/// </summary>
	void DrawPlayerAssetPlanes(bool active)
	{
		//Draw Current player's asset and nemmy's asset
		foreach (Weapon item in m_CurrentPlayer.m_Weapons)
		{
			item.m_EditPlane.active = active;
			item.m_EditPlane.renderer.material.color = Color.grey;
		}

		foreach (Wall item in m_CurrentPlayer.m_Walls)
		{
			item.m_EditPlane.active = active;
			item.m_EditPlane.renderer.material.color = Color.grey;
		}

		m_CurrentPlayer.m_Castle.m_EditPlane.active = active;
		// Set after the grey loops so that the held item stays black.
		if (m_CurrentGameItem) m_CurrentGameItem.GetComponent<GameItem>().m_EditPlane.renderer.material.color = Color.black;

		foreach (Weapon item in m_OtherPlayer.m_Weapons)
		{
			item.m_EditPlane.active = false;
		}

		foreach (Wall item in m_OtherPlayer.m_Walls)
		{
			item.m_EditPlane.active = false;
		}

		m_OtherPlayer.m_Castle.m_EditPlane.active = false;

	}

	//Update current item for the build-mode or edit-mode
	void BuildUpdate()
	{
		// Occupancy is rebuilt from every item list before any check, so the checks below see the
		// positions left by the previous frame.
		LevelManager.Instance.UpdateMatrice();

		// Everything below reads Input.touches[0], which needs at least one touch.
		if (Input.touchCount == 0) return;

		//Grab game item or create new game item
		if (Input.touches[0].phase == TouchPhase.Began)
		{
			if (m_NewGameItemPrefab)
			{
				m_CurrentGameItem = null;
				
				int i, j;
				Vector3 pos = LevelManager.GetLevelCursorPosition();
				LevelManager.GetWorldToMapCoord(pos, out i, out j);
				
				// The whole footprint must be free on the grid and must also lie inside the
				// current player's zone.
				if (LevelManager.CheckAreaFree
				    (i, j, m_NewGameItemPrefab.GetComponent<GameItem>().m_xGridDimention,m_NewGameItemPrefab.GetComponent<GameItem>().m_yGridDimention) &&
				    m_CurrentPlayer.ValidGameItemPosition
				    (i, j, m_NewGameItemPrefab.GetComponent<GameItem>().m_xGridDimention, m_NewGameItemPrefab.GetComponent<GameItem>().m_yGridDimention))
				{
					CreateGameItem(pos);
				}
			}
			else
			{
				GameObject item = GrabGameItem();
				if (item)
				{
					m_CurrentGameItem = item;
				}
			}
		}
		
		//Move current item
		if (Input.touches[0].phase == TouchPhase.Moved || Input.touches[0].phase == TouchPhase.Stationary)
		{
			MoveCurrentGameItem();
		}
		
		//Release current item
		if (Input.touches[0].phase == TouchPhase.Ended)
		{
			m_CurrentGameItem = null;
		}

	}


	GameObject GrabGameItem()
	{
		GameObject nextGrab = null;
		
		RaycastHit hit;
		Vector3 screenPosition = Input.touches[0].position;
		
		if (Physics.Raycast(Camera.main.ScreenPointToRay(screenPosition), out hit, 1000f,GameItem.m_LayerMask))
		{
			GameObject go = hit.transform.gameObject;
			// Items owned by the other player can't be grabbed, so the result is null for them.
			nextGrab = go.GetComponent<GameItem>().m_Owner == m_CurrentPlayer ? go : null;
		}
		
		return nextGrab;
	}


	void CreateGameItem(Vector3 position)
	{
		// Player 2's items are turned 180 degrees about Y so that they face the other side.
		m_CurrentGameItem = Instantiate(m_NewGameItemPrefab, position, m_CurrentPlayer == m_Player1 ? m_NewGameItemPrefab.transform.rotation : Quaternion.Euler(new Vector3(0,180,0)) * m_NewGameItemPrefab.transform.rotation) as GameObject;
		GameItem newGameItem = m_CurrentGameItem.GetComponent<GameItem>();

		m_CurrentPlayer.m_CurrentAP -= newGameItem.m_PlacementCost;

		//Add new item in right list for the current player
		if (newGameItem as Weapon)
		{
			Debug.Log("Create New Weapon");
			m_CurrentPlayer.m_Weapons.Add(newGameItem as Weapon);
		}
		else
		{
			Debug.Log("Create New Wall");
			m_CurrentPlayer.m_Walls.Add(newGameItem as Wall);
		}

		newGameItem.m_Owner = m_CurrentPlayer;
		LevelManager.GetWorldToMapCoord(position, out newGameItem.m_xCurrentGridPosition, out newGameItem.m_yCurrentGridPosition);

		// After this, ongoing Moved touches drag the new item, because m_CurrentGameItem now holds
		// it.
		m_NewGameItemPrefab = null;

	}


	void MoveCurrentGameItem()
	{
		if (m_CurrentGameItem)
		{
			GameItem gi = m_CurrentGameItem.GetComponent<GameItem>();
			int i, j;
			LevelManager.GetWorldToMapCoord(LevelManager.GetLevelCursorPosition(), out i, out j);
			
			//Set grid as empty
			LevelManager.SetGridUsedArea(gi.m_xCurrentGridPosition, gi.m_yCurrentGridPosition, gi.m_xGridDimention, gi.m_yGridDimention, false);

			if (LevelManager.CheckAreaFree(i, j, gi.m_xGridDimention, gi.m_yGridDimention) && m_CurrentPlayer.ValidGameItemPosition(i, j, gi.m_xGridDimention, gi.m_yGridDimention))
			{
				// Items placed this turn move freely. Others may only move a limited distance from
				// their saved position.
				if (gi.m_JustPlaced || m_CurrentPlayer.ValidGameItemMovement(i,j,gi))
				{
					gi.m_xCurrentGridPosition = i;
					gi.m_yCurrentGridPosition = j;
					gi.transform.position = LevelManager.GetMapToWorldCoord(i, j);
				}
			}

			//Set Usedset as used
			LevelManager.SetGridUsedArea(gi.m_xCurrentGridPosition, gi.m_yCurrentGridPosition, gi.m_xGridDimention, gi.m_yGridDimention, true);
		}
	}

	/// <summary>
	/// Needs m_CurrentWeapon to be set whenever the state is Play.
	/// </summary>
	void PlayUpdate()
	{
		m_CurrentWeapon.UpdateHorizontalOrientation();
		if (m_CurrentWeapon.m_Type == Weapon.Type.Baliste) (m_CurrentWeapon as Baliste).UpdateVerticalOrientation();

	}


	/// <summary>
	/// After the delay (8 seconds by default) it destroys the ammo, aims the camera back at the
	/// current weapon and returns to Play.
	/// </summary>
	public IEnumerator C_TravellingSecurity(float delay = 8f)
	{
		yield return new WaitForSeconds(delay);
		Destroy(m_CurrentAmmo);
		CameraManager.s_Instance.m_PositionTarget = s_Instance.m_CurrentWeapon.m_CameraTarget;
		s_Instance.m_State = GameManager.State.Play;


		yield return 0;
	}

	public void EndTurn()
	{
		m_CurrentPlayer.EndTurn();
		m_CurrentPlayer.m_Castle.SetPhysics(true);

		// In Build, the state stays Build after player 1's turn and becomes Edit only after player
		// 2's. In every other state it becomes Edit.
		if (m_State != State.Build || m_CurrentPlayer == m_Player2) m_State = GameManager.State.Edit;

		m_CurrentPlayer = m_CurrentPlayer == m_Player1 ? m_Player2 : m_Player1;
		m_OtherPlayer = m_CurrentPlayer == m_Player1 ? m_Player2 : m_Player1;
		m_CurrentPlayer.m_Castle.SetPhysics(false);

	}


	/// <summary>
	/// Player 1's castle is tested first, so if both castles are destroyed, player 2's victory
	/// texture is shown.
	/// </summary>
	public void CheckForWin()
	{
		if (m_Player1.m_Castle.m_Destroyed)
		{
			StartCoroutine(C_Win(GUIManager.Instance.m_VictoryP2Texture));
		}
		else if (m_Player2.m_Castle.m_Destroyed)
		{
			StartCoroutine(C_Win(GUIManager.Instance.m_VictoryP1Texture));
		}
	}

	public IEnumerator C_Win(Texture2D text)
	{
		// The 5-second wait lets the destruction play out before the End state and the win texture
		// take over.
		yield return new WaitForSeconds(5f);
			m_State = State.End;
			GUIManager.Instance.m_WinTexture = text;
	}

}
