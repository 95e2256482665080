// Stands in for the Unity scene and the prefabs under Resources/Prefabs: what they would hold, built in code,
// each field that the game reads set, in its plainest working form. Art is blank.
using System.Reflection;
using UnityEngine;

public static class Scene
{
	public static void Build()
	{
		GameObject level = Make("Level", null, new Vector3(150, 0, 150));
		level.layer = 8;
		level.AddComponent<Collider>().size = new Vector3(1, 0, 1);
		LevelManager levelManager = level.AddComponent<LevelManager>();
		levelManager.m_xDimention = 300;
		levelManager.m_yDimention = 300;

		GameObject camera = Make("Main Camera", null, new Vector3(150, 200, 150));
		// Camera.main finds the camera by this tag.
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		CameraManager cameraManager = camera.AddComponent<CameraManager>();
		// World z follows grid x and world x follows grid y. So the views at z 40 and 260 hang
		// over player 1's x 0 to 150 and player 2's x 150 to 300.
		cameraManager.m_BuildTransformP1 = Make("BuildViewP1", null, new Vector3(150, 150, 40)).transform;
		cameraManager.m_BuildTransformP2 = Make("BuildViewP2", null, new Vector3(150, 150, 260)).transform;
		cameraManager.m_BuildTransformOrientation = Make("BuildLookAt", null, new Vector3(150, 0, 150)).transform;

		GameObject managers = Make("Managers", null, Vector3.zero);
		GameManager gameManager = managers.AddComponent<GameManager>();
		// Each player owns 150 cells of x from its m_XGridPosition, 0 or 150, and all 300 of y, so
		// the two halves fill the 300 by 300 level. Player 1 starts as the current player.
		gameManager.m_Player1 = gameManager.m_CurrentPlayer = MakePlayer("Player1", 0);
		gameManager.m_Player2 = gameManager.m_OtherPlayer = MakePlayer("Player2", 150);
		GUIManager gui = managers.AddComponent<GUIManager>();
		// The loop below cuts 2 characters for m_ and 7 for Texture, so a field m_PlayTexture
		// would be named Play. A shown Texture2D field whose name is under 9 characters would
		// throw.
		gui.m_MySkin = new GUISkin();
		// A blank texture per field, named as the field without m_ and Texture.
		foreach (FieldInfo f in typeof(GUIManager).GetFields())
			if (f.FieldType == typeof(Texture2D) && !f.IsDefined(typeof(HideInInspector)))
				f.SetValue(gui, new Texture2D { name = f.Name.Substring(2, f.Name.Length - 9) });

		BuildCastle();
		// After the type come grid size, PV, placement cost, fire cost, movement and damage. The
		// tests count on these: a trebuchet takes 8 of the 15 AP, and a baliste shot takes 3.
		MakeWeapon<Baliste>("Baliste", Weapon.Type.Baliste, 3, 10, 4, 3, 6, 6, Quaternion.Euler(new Vector3(-135, 0, 0)), true, (w, arm, point) => { w.balisteArm = arm; w.ammoTransform = point; });
		MakeWeapon<Catapulte>("Catapulte", Weapon.Type.Catapulte, 5, 15, 6, 4, 8, 10, Quaternion.Euler(new Vector3(-135, 0, 0)), false, (w, arm, point) => { w.catapulteArm = arm; w.ammoTransform = point; });
		MakeWeapon<Trebuchet>("Trebuchet", Weapon.Type.Trebuchet, 7, 20, 8, 5, 10, 15, Quaternion.Euler(new Vector3(45, 180, 0)), true, (w, rope, point) => { w.trebuchetCorde = rope; w.ammoTransform = point; });
		Item<Wall>("Prefabs/Walls/Small", 1, 3, 10, 1).m_Type = Wall.Type.Small;
		Item<Wall>("Prefabs/Walls/Medium", 1, 5, 20, 2).m_Type = Wall.Type.Medium;
		Item<Wall>("Prefabs/Walls/Large", 1, 9, 30, 3).m_Type = Wall.Type.Large;
		// Wreckage has 0 PV and 0 cost, so Item gives it no edit plane.
		Item<Wall>("Prefabs/WallsDestroyed/Small", 1, 3, 0, 0).m_Type = Wall.Type.Small;
		Item<Wall>("Prefabs/WallsDestroyed/Medium", 1, 5, 0, 0).m_Type = Wall.Type.Medium;
		Item<Wall>("Prefabs/WallsDestroyed/Large", 1, 9, 0, 0).m_Type = Wall.Type.Large;
	}

	static GameObject Make(string name, Transform parent, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localRotation = Quaternion.identity;
		go.transform.position = position;
		return go;
	}

	static Player MakePlayer(string name, int x)
	{
		Player player = Make(name, null, Vector3.zero).AddComponent<Player>();
		player.m_XGridPosition = x;
		player.m_XGridDimension = 150;
		player.m_YGridDimension = 300;
		player.m_CurrentAP = Player.m_MaxTurnAP;
		return player;
	}

	static GameObject EditPlane(Transform parent)
	{
		GameObject plane = Make("EditPlane", parent, Vector3.zero);
		plane.AddComponent<MeshRenderer>();
		return plane;
	}

	// Four towers of two rocks each, hidden until the castle is drawn.
	static void BuildCastle()
	{
		GameObject go = Make("Castle", null, Vector3.zero);
		Castle castle = go.AddComponent<Castle>();
		castle.m_xGridDimention = castle.m_yGridDimention = 4;
		castle.m_EditPlane = EditPlane(go.transform);
		castle.m_CameraTravellingTarget = Make("CameraTarget", go.transform, new Vector3(0, 40, 30)).transform;
		// Two x by two z by two y gives the 8 rocks the castle starts with.
		foreach (float x in new[] { -1.5f, 1.5f })
			foreach (float z in new[] { -1.5f, 1.5f })
				foreach (float y in new[] { 0.5f, 1.5f })
				{
					GameObject rock = Make("Rock", go.transform, new Vector3(x, y, z));
					rock.AddComponent<Rigidbody>();
					rock.AddComponent<Collider>();
					rock.AddComponent<MeshRenderer>().enabled = false;
				}
		Engine.Register("Prefabs/Castle", go);
	}

	static T Item<T>(string path, int xDim, int yDim, int pv, int cost) where T : GameItem, new()
	{
		// The name is the last path segment, so a wall and its wreckage are both named Small.
		GameObject go = Make(path.Substring(path.LastIndexOf('/') + 1), null, Vector3.zero);
		go.layer = 9;
		// Grid y runs along world x and grid x along world z, so a 1 by 3 wall is 3 wide in x.
		go.AddComponent<Collider>().size = new Vector3(yDim, 1, xDim);
		T item = go.AddComponent<T>();
		item.m_xGridDimention = xDim;
		item.m_yGridDimention = yDim;
		item.m_PV = pv;
		item.m_PlacementCost = cost;
		item.m_MaxMovement = 4;
		if (pv > 0) item.m_EditPlane = EditPlane(go.transform);
		Engine.Register(path, go);
		return item;
	}

	// The weapon stands as imported models do, its z axis up, so that turning about z turns it round.
	static void MakeWeapon<T>(string name, Weapon.Type type, int dim, int pv, int cost, int fireCost, int movement, int damage,
		Quaternion shot, bool animated, System.Action<T, Transform, Transform> setArm) where T : Weapon, new()
	{
		T weapon = Item<T>("Prefabs/Weapons/" + name, dim, dim, pv, cost);
		weapon.m_Type = type;
		weapon.m_FireCost = fireCost;
		weapon.m_MaxMovement = movement;
		weapon.transform.rotation = Quaternion.Euler(new Vector3(-90, 0, 0));
		GameObject chassis = Make("Chassis", weapon.transform, new Vector3(0, 0.5f, 0));
		chassis.AddComponent<MeshRenderer>();
		weapon.m_Chassis = chassis.transform;
		weapon.m_CameraTarget = Make("CameraTarget", weapon.transform, new Vector3(0, 6, -12)).transform;
		Transform arm = Make("Arm", weapon.transform, new Vector3(0, 1, 0)).transform;
		Transform ammoPoint = Make("AmmoPoint", arm, new Vector3(0, 3, 0)).transform;
		// This is set in world space. The setter takes out the parents' turn, so the weapon's -90
		// tilt does not add to it.
		ammoPoint.rotation = shot;
		setArm(weapon, arm, ammoPoint);
		if (animated) weapon.gameObject.AddComponent<Animation>();

		GameObject ammo = Make(name + "Ammo", null, Vector3.zero);
		ammo.tag = Ammo.m_Tag;
		ammo.AddComponent<Ammo>().m_damageAmount = damage;
		ammo.AddComponent<Rigidbody>();
		ammo.AddComponent<MeshCollider>().enabled = false;
		Engine.Register("Prefabs/Ammo/" + name, ammo);
		weapon.m_AmmoPrefab = ammo;

		T wreckage = Item<T>("Prefabs/WeaponsDestroyed/" + name, dim, dim, 0, 0);
		wreckage.m_Type = type;
		if (wreckage is Catapulte wreckedCatapulte) wreckedCatapulte.catapulteArm = Make("Arm", wreckage.transform, Vector3.zero).transform;
	}
}
