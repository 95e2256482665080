/*
 * Immediate-mode GUI that draws the screen for the current game state and turns button presses
 * into changes on GameManager and CameraManager. GUIUpdate uses GUI calls, so it has to run inside
 * an OnGUI pass. It sets the skin, dispatches on the state to the menu, edit, build, play or win
 * layout, and then draws the quit button. Every rectangle is authored for a 1920x1080 layout and
 * scaled to the real screen by MyRect. Item buttons only store the chosen prefab; this class does
 * not place it.
 */
using UnityEngine;

public class GUIManager : MonoBehaviour 
{
    static GUIManager s_Instance;
    /// <summary>
    /// Lazy singleton that searches the scene on first access and caches the result. A null result
    /// is searched again on the next access.
    /// </summary>
    public static GUIManager Instance
    {
        get
        {
            if (!s_Instance)
            {
                s_Instance = FindObjectOfType<GUIManager>();
            }
            return s_Instance;
        }
    }

	//Current Skin
	public GUISkin m_MySkin;

	//Define game item size on screen
	float m_ItemButtonRectDim = 150f;
	
	//Action Points
	public GUIContent m_APContent;
	public Texture2D  m_ActionPointTexture;
    [HideInInspector] public Texture2D m_WinTexture;
    #region Build

    //Game Items Textures
    public Texture2D m_BalisteTexture;
    public Texture2D m_CatapulteTexture;
    public Texture2D m_TrebuchetTexture;
    public Texture2D m_SmallTexture;
	public Texture2D m_MediumTexture;
	public Texture2D m_LargeTexture;

	//Special Buttons textures
	public Texture2D m_VictoryP1Texture;
	public Texture2D m_VictoryP2Texture;
    public Texture2D m_FirePhaseTexture;
    public Texture2D m_EndTurnTexture;
    public Texture2D m_NextWeaponsTexture;
    public Texture2D m_PreviousWeaponsTexture;
    public Texture2D m_FireTexture;
    public Texture2D m_FireLockedTexture;

    public Texture2D m_Player1Texture;
    public Texture2D m_Player2Texture;

    //Menu button
    public Texture2D m_PlayTexture;
    public Texture2D m_ResumeTexture;
    public Texture2D m_QuitTexture;
    public Texture2D m_PlayAgainTexture;

    #endregion

    Rect MyRect(float x, float y, float xDim, float yDim)
    {
        int width = 1920;
        int height = 1080;
        // Each axis scales independently. On a 1280x720 screen, MyRect(827, 690, 266, 100) becomes
        // about (551.3, 460, 177.3, 66.7).
        return new Rect(x/width * Screen.width, y/height * Screen.height, xDim/width * Screen.width, yDim/height * Screen.height);
    }
	public void GUIUpdate()
	{
		//-- Current Skin
		if(GUI.skin != m_MySkin)
		{
			GUI.skin = m_MySkin;
		}

		

		// Travelling and any unlisted state draw only the quit button.
		switch(GameManager.s_Instance.m_State)
		{
			#region Menu
			case GameManager.State.Menu:
				// The same button shows Resume once a game has started, and pressing it always
				// moves to Build.
				Texture2D button = GameManager.s_Instance.m_GameStarted ? m_ResumeTexture : m_PlayTexture;
				if(GUI.Button(MyRect(827, 690, 266f, 100), button))
				{
					GameManager.s_Instance.m_State = GameManager.State.Build;
					// Castles are revealed rock by rock only on the first start, not on resume.
					if(!GameManager.s_Instance.m_GameStarted)
					{
						StartCoroutine(GameManager.s_Instance.m_CurrentPlayer.m_Castle.C_DrawCastle()); 
						StartCoroutine(GameManager.s_Instance.m_OtherPlayer.m_Castle.C_DrawCastle()); 
					}
					if(!GameManager.s_Instance.m_GameStarted)
						GameManager.s_Instance.m_GameStarted = true;
				}
			break;
			#endregion

            #region Edit
            case GameManager.State.Edit:
                CurrentPlayerGUI();
                EditGUI();
                break;
            #endregion

			#region Build
			case GameManager.State.Build:
				CurrentPlayerGUI();
				BuildGUI();
			break;
			#endregion
			#region Play
			case GameManager.State.Play:
				CurrentPlayerGUI();
				PlayGUI();
			break;
			#endregion

			#region End
			case GameManager.State.End:
				WinGUI();
			break;
			#endregion
			
			default:
			break;
		}
        QuitnMenuGUI();
    }


    #region BUILD

	void BuildGUI()
	{
	    GameItemsGUI();
		EndTurnGUI();
	}


    #endregion

    #region EDIT
    void EditGUI()
    {
        GameItemsGUI();

		// The button is drawn first, and the weapon count is checked only on click, so with no
		// weapons a press does nothing.
		if (GUI.Button(MyRect(1640, 970, 270, 100), m_FirePhaseTexture) && GameManager.s_Instance.m_CurrentPlayer.m_Weapons.Count > 0)
		{
			// Entering Play selects the player's first weapon, points the camera at it and saves
			// item positions.
			GameManager.s_Instance.m_CurrentWeapon = GameManager.s_Instance.m_CurrentPlayer.m_Weapons[0];
			CameraManager.s_Instance.m_PositionTarget = GameManager.s_Instance.m_CurrentWeapon.m_CameraTarget;
			CameraManager.s_Instance.m_OrientationTarget = GameManager.s_Instance.m_CurrentWeapon.transform;
            GameManager.s_Instance.m_CurrentPlayer.SaveItemsPosition();
			GameManager.s_Instance.m_State = GameManager.State.Play;
		}
    }

    #endregion
	void PlayGUI()
	{
		FireButtonGUI();

        if (GUI.Button(MyRect(10, 465, 200, 150f), m_PreviousWeaponsTexture))
        {
            // Stepping back wraps with a double modulo because C# % keeps the sign. From index 0
            // with 3 weapons, nextID = -1, -1 % 3 = -1, and (-1 + 3) % 3 = 2, the last weapon.
            int nextID = GameManager.s_Instance.m_CurrentPlayer.m_Weapons.IndexOf(GameManager.s_Instance.m_CurrentWeapon) - 1;
            GameManager.s_Instance.m_CurrentWeapon = GameManager.s_Instance.m_CurrentPlayer.m_Weapons[
                ((nextID % GameManager.s_Instance.m_CurrentPlayer.m_Weapons.Count) + GameManager.s_Instance.m_CurrentPlayer.m_Weapons.Count) % GameManager.s_Instance.m_CurrentPlayer.m_Weapons.Count ];
            
            CameraManager.s_Instance.m_PositionTarget = GameManager.s_Instance.m_CurrentWeapon.m_CameraTarget;		
            CameraManager.s_Instance.m_OrientationTarget = GameManager.s_Instance.m_CurrentWeapon.transform;
        }
        if (GUI.Button(MyRect(1710, 465, 200, 150f), m_NextWeaponsTexture))
        {
            // Stepping forward wraps with a single modulo: index 2 of 3 gives 3 % 3 = 0.
            GameManager.s_Instance.m_CurrentWeapon = GameManager.s_Instance.m_CurrentPlayer.m_Weapons[
                (GameManager.s_Instance.m_CurrentPlayer.m_Weapons.IndexOf(GameManager.s_Instance.m_CurrentWeapon) + 1) % GameManager.s_Instance.m_CurrentPlayer.m_Weapons.Count];
            
            CameraManager.s_Instance.m_PositionTarget = GameManager.s_Instance.m_CurrentWeapon.m_CameraTarget;		
            CameraManager.s_Instance.m_OrientationTarget = GameManager.s_Instance.m_CurrentWeapon.transform;
        }

		EndTurnGUI();
	}
	
	void WinGUI()
	{
        
        GUI.DrawTexture(MyRect(0, 0, 1920, 1080), m_WinTexture);

        QuitnMenuGUI();
	}

    //===============================================================================================================
    void GameItemsGUI()
    {
        // Each button is drawn every frame. The prefab is stored only on a click when its GameItem
        // placement cost fits the current action points; otherwise the click is ignored.
        if (GUI.Button(MyRect(1760, 10, m_ItemButtonRectDim, m_ItemButtonRectDim), m_BalisteTexture)
			&& (GameManager.s_Instance.m_WeaponsPrefab[Weapon.Type.Baliste] as GameObject).GetComponent<GameItem>().m_PlacementCost <= GameManager.s_Instance.m_CurrentPlayer.m_CurrentAP)
		{
			GameManager.s_Instance.m_NewGameItemPrefab = GameManager.s_Instance.m_WeaponsPrefab[Weapon.Type.Baliste] as GameObject;
		}
		
		if (GUI.Button(MyRect(1760, 170, m_ItemButtonRectDim, m_ItemButtonRectDim), m_CatapulteTexture)
			&& (GameManager.s_Instance.m_WeaponsPrefab[Weapon.Type.Catapulte] as GameObject).GetComponent<GameItem>().m_PlacementCost <= GameManager.s_Instance.m_CurrentPlayer.m_CurrentAP)
		{
			GameManager.s_Instance.m_NewGameItemPrefab = GameManager.s_Instance.m_WeaponsPrefab[Weapon.Type.Catapulte] as GameObject;
		}
		
		if (GUI.Button(MyRect(1760, 330, m_ItemButtonRectDim, m_ItemButtonRectDim), m_TrebuchetTexture)
			&& (GameManager.s_Instance.m_WeaponsPrefab[Weapon.Type.Trebuchet] as GameObject).GetComponent<GameItem>().m_PlacementCost <= GameManager.s_Instance.m_CurrentPlayer.m_CurrentAP)
		{
			GameManager.s_Instance.m_NewGameItemPrefab = GameManager.s_Instance.m_WeaponsPrefab[Weapon.Type.Trebuchet] as GameObject;
		}
		
		if (GUI.Button(MyRect(1760, 490, m_ItemButtonRectDim, m_ItemButtonRectDim), m_SmallTexture)
			&& (GameManager.s_Instance.m_WallsPrefab[Wall.Type.Small] as GameObject).GetComponent<GameItem>().m_PlacementCost <= GameManager.s_Instance.m_CurrentPlayer.m_CurrentAP)
		{
			GameManager.s_Instance.m_NewGameItemPrefab = GameManager.s_Instance.m_WallsPrefab[Wall.Type.Small] as GameObject;
		}
		
		if (GUI.Button(MyRect(1760, 650, m_ItemButtonRectDim, m_ItemButtonRectDim), m_MediumTexture)
			&& (GameManager.s_Instance.m_WallsPrefab[Wall.Type.Medium] as GameObject).GetComponent<GameItem>().m_PlacementCost <= GameManager.s_Instance.m_CurrentPlayer.m_CurrentAP)
		{
			GameManager.s_Instance.m_NewGameItemPrefab = GameManager.s_Instance.m_WallsPrefab[Wall.Type.Medium] as GameObject;
		}
		
		if (GUI.Button(MyRect(1760, 800, m_ItemButtonRectDim, m_ItemButtonRectDim), m_LargeTexture)
			&& (GameManager.s_Instance.m_WallsPrefab[Wall.Type.Large] as GameObject).GetComponent<GameItem>().m_PlacementCost <= GameManager.s_Instance.m_CurrentPlayer.m_CurrentAP)
		{
			GameManager.s_Instance.m_NewGameItemPrefab = GameManager.s_Instance.m_WallsPrefab[Wall.Type.Large] as GameObject;
		}
    }

    void FireButtonGUI()
    {
        Texture2D currentTexture;
        // Fire shows as unlocked only while the weapon has not fired and its fire cost fits the
        // action points.
        if (!GameManager.s_Instance.m_CurrentWeapon.m_HaveFired && GameManager.s_Instance.m_CurrentWeapon.m_FireCost <= GameManager.s_Instance.m_CurrentPlayer.m_CurrentAP)
        {
            currentTexture = m_FireTexture;
        }
        else
        {
            currentTexture = m_FireLockedTexture;
        }

        // Catapults charge while the button is held; every other weapon fires on a single click.
        if (GameManager.s_Instance.m_CurrentWeapon.m_Type == Weapon.Type.Catapulte && !GameManager.s_Instance.m_CurrentWeapon.m_HaveFired && GameManager.s_Instance.m_CurrentWeapon.m_FireCost <= GameManager.s_Instance.m_CurrentPlayer.m_CurrentAP)
        {

            // RepeatButton returns true on each GUI event while it is held. The first such event,
            // with the ratio still 0, also spawns the ammo. Every event adds 0.5 to the ratio and
            // tilts the arm one step.
            if (GUI.RepeatButton(MyRect(825, 970, 270, 100), currentTexture))
            {
                if (GameManager.s_Instance.m_CurrentFireVelocityRatio == 0f)
                {
                    (GameManager.s_Instance.m_CurrentWeapon as Catapulte).CreateAmmo();
                }

                // The time of the last held event lets a release be detected in the else branch.
                GameManager.s_Instance.m_LastFireButtonHold = Time.time;
                GameManager.s_Instance.m_CurrentFireVelocityRatio += 0.5f;
                (GameManager.s_Instance.m_CurrentWeapon as Catapulte).IncreasePressure();
            }
            else
            {
                // A release fires once some charge exists and no hold has been seen for about two
                // frames, so a short gap between GUI events does not shoot.
                if (GameManager.s_Instance.m_CurrentFireVelocityRatio != 0f && GameManager.s_Instance.m_LastFireButtonHold <= (Time.time - 2 * Time.deltaTime))
                {
                    StartCoroutine(GameManager.s_Instance.m_CurrentWeapon.C_Shoot());
                    // The coroutine is kept in m_TravellingSecurity so that Ammo can stop it on
                    // impact through GUIManager.Instance. StopCoroutine only works on the
                    // component that started it.
                    StartCoroutine(GameManager.s_Instance.m_TravellingSecurity = GameManager.s_Instance.C_TravellingSecurity(8f));
                    GameManager.s_Instance.m_CurrentAmmo = GameManager.s_Instance.m_CurrentWeapon.m_newAmmo;
                }
            }

            // The ratio grows by 0.5 per held event, as the arm angle does, so reaching 59.5 fires
            // automatically just below Catapulte's 60-degree maximum.
            if (GameManager.s_Instance.m_CurrentFireVelocityRatio >= 59.5f)
            {
                StartCoroutine(GameManager.s_Instance.m_CurrentWeapon.C_Shoot());
                StartCoroutine(GameManager.s_Instance.m_TravellingSecurity = GameManager.s_Instance.C_TravellingSecurity(8f));
                GameManager.s_Instance.m_CurrentAmmo = GameManager.s_Instance.m_CurrentWeapon.m_newAmmo;
            }
        }
        else
        {
            if (GUI.Button(MyRect(825, 970, 270, 100), currentTexture)
                && !GameManager.s_Instance.m_CurrentWeapon.m_HaveFired && GameManager.s_Instance.m_CurrentWeapon.m_FireCost <= GameManager.s_Instance.m_CurrentPlayer.m_CurrentAP)
            {
                Debug.Log("Standard Fire");
                StartCoroutine(GameManager.s_Instance.m_CurrentWeapon.C_Shoot());
                // Trebuchet shots get a 15 second travelling timeout, and every other weapon gets
                // 8.
                if (GameManager.s_Instance.m_CurrentWeapon.m_Type == Weapon.Type.Trebuchet)
                {
                    StartCoroutine(GameManager.s_Instance.m_TravellingSecurity = GameManager.s_Instance.C_TravellingSecurity(15f));
                }
                else
                {
                    StartCoroutine(GameManager.s_Instance.m_TravellingSecurity = GameManager.s_Instance.C_TravellingSecurity(8f));
                }
                GameManager.s_Instance.m_CurrentAmmo = GameManager.s_Instance.m_CurrentWeapon.m_newAmmo;
                // Only this path also points the camera's orientation target at the ammo.
                CameraManager.s_Instance.m_OrientationTarget = GameManager.s_Instance.m_CurrentAmmo.transform;
            }

        }
    }

    void QuitnMenuGUI()
    {
        // One button with three outcomes: quit the application from the menu, reload scene 0 from
        // the end screen, and otherwise return to the menu.
        if (GUI.Button(MyRect(10, 970, 270, 100), m_QuitTexture))
        {
            if (GameManager.s_Instance.m_State == GameManager.State.Menu)
            {
                Application.Quit();
            }
            else if (GameManager.s_Instance.m_State == GameManager.State.End)
            {
                Application.LoadLevel(0);
            }
            else
            {
                GameManager.s_Instance.m_State = GameManager.State.Menu;
            }
        }
    }
    void CurrentPlayerGUI()
	{
		// The content object is created once, and its text is rebuilt every call from the current
		// action points.
		if(m_APContent == null)
		{
			m_APContent = new GUIContent();
		}
		m_APContent.text = "PA : " + GameManager.s_Instance.m_CurrentPlayer.m_CurrentAP.ToString();

	    // Any current player other than m_Player1 gets the player 2 badge.
	    Texture2D playerTexture = GameManager.s_Instance.m_CurrentPlayer == GameManager.s_Instance.m_Player1 ? m_Player1Texture : m_Player2Texture;
	    GUI.DrawTexture(MyRect(10f, 10, 270, 100), playerTexture);
        GUI.DrawTexture(MyRect(10, 120, 270, 100), m_ActionPointTexture);
        GUI.Label(MyRect(10, 120, 200, 100), m_APContent);
    }
	
	//=======================================================================
	void EndTurnGUI()
	{
		// Build and Play use this button; in Edit the same rect holds the fire-phase button
		// instead.
		if(GUI.Button(MyRect(1640, 970, 270, 100), m_EndTurnTexture))
		{
			GameManager.s_Instance.EndTurn();
		}
	}
}
