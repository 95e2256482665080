/*
 * Acceptance tests that drive the game only through Host commands ("click", "touch", "drag",
 * "release", "hold", "wait", "land") and then inspect the GameManager singleton, its two players
 * and the engine's drawn labels. The helpers build the usual starting states: a started game, or
 * one where both players have built and play returns to player 1. From the assertions, a touch at
 * screen point (a, b) lands on grid cell x = b, y = a, so "50.5 20.5" yields cell (20, 50). Every
 * test reads the same static game, console and engine objects, so the tests run one after another.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test for each job of shared/JOBS.md, driven through the host's commands, then the rules they rest on.
public class GameTests
{
	/// <summary>
	/// These read the singleton again on each access, so after Quit creates a new GameManager (as
	/// in the castle test) they point at the new game and its players.
	/// </summary>
	static GameManager Game { get { return GameManager.s_Instance; } }
	static Player P1 { get { return Game.m_Player1; } }
	static Player P2 { get { return Game.m_Player2; } }

	/// <summary>
	/// Each call makes a fresh Host and clicks Play, which the menu test shows leaves the game in
	/// Build with player 1 to act.
	/// </summary>
	static Host Started()
	{
		Host h = new Host();
		h.Run("click Play");
		return h;
	}

	/// <summary>
	/// Placing takes three steps: choose the item from the menu, touch the target cell, then
	/// release.
	/// </summary>
	static void Place(Host h, string item, string touch)
	{
		h.Run("click " + item);
		h.Run("touch " + touch);
		h.Run("release");
	}

	// Player 1 builds along its edge, player 2 along the far edge; then Edit, player 1 to play.
	static Host Built(string p1Items, string p2Items)
	{
		Host h = Started();
		foreach (var (items, y) in new[] { (p1Items, " 20.5"), (p2Items, " 280.5") })
		{
			string[] names = items.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// The first item goes to screen x 50.5 and every later one to 100.5, on the player's
			// own row, so tests pass at most two items per player.
			for (int i = 0; i < names.Length; i++) Place(h, names[i], (i == 0 ? "50.5" : "100.5") + y);
			h.Run("click EndTurn");
		}
		return h;
	}

	static (int, int) Cell(GameItem item) { return (item.m_xCurrentGridPosition, item.m_yCurrentGridPosition); }

	/// <summary>
	/// This is the magnitude of the velocity, measured as its distance from zero.
	/// </summary>
	static float Speed(GameObject ammo) { return Vector3.Distance(ammo.rigidbody.velocity, Vector3.zero); }

	static string LandOn(Castle castle, float offset)
	{
		// The y cell comes first because the screen's first coordinate maps to the grid's y. The
		// extra 0.5 puts the point in the middle of the cell.
		return string.Format(CultureInfo.InvariantCulture, "land {0} {1}", castle.m_yGridPosition + 0.5f + offset, castle.m_xGridPosition + 0.5f + offset);
	}

	static string Log(Action run)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		// The finally block puts the real console back even if the command throws, so later tests
		// still print to it.
		try { run(); }
		finally { Console.SetOut(console); }
		return log.ToString();
	}

	static void AssertLooksAt(Transform camera, Vector3 target)
	{
		Vector3 to = target - camera.position;
		float length = Vector3.Distance(to, Vector3.zero);
		// The camera's forward axis, scaled to the target's distance, must end within 5% of that
		// distance from the target. At 10 units away the allowed miss is 0.5.
		Assert.True(Vector3.Distance(camera.rotation * new Vector3(0, 0, length), to) < 0.05f * length);
	}

	[Fact]
	public void Start_MakesTheCastlesAndShowsTheMenu()
	{
		new Host();
		Assert.Equal(GameManager.State.Menu, Game.m_State);
		Assert.Equal(new[] { "[Play]", "[Quit]" }, Engine.Drawn);
		Assert.Equal((3, 3), (Game.m_WeaponsPrefab.Count, Game.m_WallsPrefab.Count));
		Castle c1 = P1.m_Castle, c2 = P2.m_Castle;
		Assert.InRange(c1.m_xGridPosition, 35, 115);
		Assert.InRange(c1.m_yGridPosition, 35, 165);
		Assert.InRange(c2.m_xGridPosition, 185, 265);
		Assert.InRange(c2.m_yGridPosition, 135, 265);
		Assert.Equal(new[] { 8, 8 }, new[] { c1.m_MaxCastleRocks, c2.m_LeftCastleRocks });
		// At the start only player 1's castle, the side about to act, is kinematic. The turn test
		// shows this switches when the turn passes.
		Assert.All(c1.GetComponentsInChildren<Rigidbody>(), r => Assert.True(r.isKinematic));
		Assert.All(c2.GetComponentsInChildren<Rigidbody>(), r => Assert.False(r.isKinematic));
	}

	[Fact]
	public void Menu_PlayDrawsTheCastlesAndQuitGoesThroughTheMenu()
	{
		Host h = Started();
		Assert.Equal(GameManager.State.Build, Game.m_State);
		// The castles appear rock by rock: player 1 shows one rock right after Play, and player 2
		// shows four after 0.05 s.
		Assert.Single(P1.m_Castle.GetComponentsInChildren<Rock>(), r => r.renderer.enabled);
		h.Run("wait 0.05");
		Assert.Equal(4, P2.m_Castle.GetComponentsInChildren<Rock>().Count(r => r.renderer.enabled));
		h.Run("click Quit");
		h.Run("wait 0.02");
		Assert.Equal(GameManager.State.Menu, Game.m_State);
		Assert.Contains("[Resume]", Engine.Drawn);
		h.Run("click Resume");
		Assert.Equal(GameManager.State.Build, Game.m_State);
		// Quit during play opens the menu. Quit from the menu ends the host, and Run returns
		// "quit".
		h.Run("click Quit");
		Assert.Equal("quit", h.Run("click Quit"));
	}

	[Fact]
	public void Build_PlacesAnAffordableItemOnlyOnFreeCellsOfTheZone()
	{
		Host h = Started();
		// Touching (140, 200) places nothing, but the selection survives, so the next touch inside
		// the zone places the trebuchet for 1 AP.
		Place(h, "Trebuchet", "140 200");
		Assert.Empty(P1.m_Weapons);
		h.Run("touch 50.5 20.5");
		h.Run("release");
		Assert.Equal((20, 50), Cell(Assert.Single(P1.m_Weapons)));
		Assert.Equal(7, P1.m_CurrentAP);
		// A cell this close to the trebuchet is refused as occupied.
		Place(h, "Catapulte", "53 23");
		Assert.Single(P1.m_Weapons);
		h.Run("click Trebuchet");
		Assert.Same(Game.m_WeaponsPrefab[Weapon.Type.Catapulte], Game.m_NewGameItemPrefab);
		// A Small wall costs 1 AP, leaving 6.
		Place(h, "Small", "10.5 10.5");
		Assert.Single(P1.m_Walls);
		Assert.Equal(6, P1.m_CurrentAP);
	}

	[Fact]
	public void Move_DragsOwnItemsOverTheZoneWithinTheirRange()
	{
		Host h = Started();
		Place(h, "Baliste", "50.5 20.5");
		Weapon baliste = P1.m_Weapons[0];
		h.Run("touch 50.5 20.5");
		h.Run("drag 80.5 25.5");
		h.Run("release");
		Assert.Equal((25, 80), Cell(baliste));
		// On player 2's turn, dragging player 1's baliste must leave it where it was.
		h.Run("click EndTurn");
		Place(h, "Baliste", "50.5 280.5");
		h.Run("touch 80.5 25.5");
		h.Run("drag 90.5 28.5");
		h.Run("release");
		Assert.Equal((25, 80), Cell(baliste));
		// These clicks end the build round and one firing round for each player, so the next drag
		// happens in a later turn, where movement is limited.
		foreach (string c in new[] { "EndTurn", "FirePhase", "EndTurn", "FirePhase", "EndTurn" }) h.Run("click " + c);
		h.Run("touch 80.5 25.5");
		// A step of four cells on one axis is refused, while two cells on each axis is accepted.
		h.Run("drag 84.5 25.5");
		Assert.Equal((25, 80), Cell(baliste));
		h.Run("drag 82.5 27.5");
		Assert.Equal((27, 82), Cell(baliste));
	}

	[Fact]
	public void Turns_EndTurnRefillsAndSwapsUntilBothHaveBuilt()
	{
		Host h = Started();
		Place(h, "Baliste", "50.5 20.5");
		h.Run("click EndTurn");
		// Ending a turn refills the AP to 15, swaps the players, clears m_JustPlaced and makes the
		// new current player's castle kinematic.
		Assert.Equal((GameManager.State.Build, 15), (Game.m_State, P1.m_CurrentAP));
		Assert.Equal((P2, P1), (Game.m_CurrentPlayer, Game.m_OtherPlayer));
		Assert.False(P1.m_Weapons[0].m_JustPlaced);
		Assert.All(P1.m_Castle.GetComponentsInChildren<Rigidbody>(), r => Assert.False(r.isKinematic));
		Assert.All(P2.m_Castle.GetComponentsInChildren<Rigidbody>(), r => Assert.True(r.isKinematic));
		h.Run("click EndTurn");
		Assert.Equal((GameManager.State.Edit, P1), (Game.m_State, Game.m_CurrentPlayer));
	}

	[Fact]
	public void FirePhase_SavesPlacesAndCyclesTheWeaponsBothWays()
	{
		Host h = Built("Baliste Trebuchet", "");
		Weapon baliste = P1.m_Weapons[0], trebuchet = P1.m_Weapons[1];
		h.Run("click FirePhase");
		Assert.Equal((GameManager.State.Play, baliste), (Game.m_State, Game.m_CurrentWeapon));
		Assert.Equal((20, 50), (baliste.m_xSavedGridPosition, baliste.m_ySavedGridPosition));
		h.Run("click NextWeapons");
		Assert.Same(trebuchet, Game.m_CurrentWeapon);
		h.Run("click NextWeapons");
		Assert.Same(baliste, Game.m_CurrentWeapon);
		h.Run("click PreviousWeapons");
		Assert.Same(trebuchet, Game.m_CurrentWeapon);
		// Player 2 has no weapons, so FirePhase leaves the game in Edit.
		h.Run("click EndTurn");
		h.Run("click FirePhase");
		Assert.Equal(GameManager.State.Edit, Game.m_State);
	}

	[Fact]
	public void Aim_DragTurnsTheWeaponAndLiftsTheBalisteArm()
	{
		Host h = Built("Baliste", "");
		h.Run("click FirePhase");
		// Waiting with the weapon selected must not print any exception to the console.
		Assert.DoesNotContain("Exception", Log(() => h.Run("wait 0.1")));
		Baliste baliste = (Baliste)Game.m_CurrentWeapon;
		// A drag of (50, 30) is expected to give a yaw of 5° and an arm pitch of 3°.
		h.Run("touch 900 500");
		h.Run("drag 950 530");
		h.Run("release");
		Assert.Equal(5f, baliste.transform.rotation.eulerAngles.y, 2);
		Assert.Equal(3f, baliste.balisteArm.localRotation.eulerAngles.x, 2);
	}

	[Fact]
	public void Fire_BalisteAndTrebuchetReleaseTheAmmoOnceATurn()
	{
		Host h = Built("Baliste Trebuchet", "Baliste");
		h.Run("click FirePhase");
		// The ammo stays attached to the arm until release. The second Fire in the same turn
		// leaves AP at 12 and draws the button as locked.
		h.Run("click Fire");
		GameObject ammo = Game.m_CurrentAmmo;
		Assert.Same(((Baliste)Game.m_CurrentWeapon).balisteArm, ammo.transform.parent);
		h.Run("click Fire");
		Assert.Equal(12, P1.m_CurrentAP);
		Assert.Contains("[FireLocked]", Engine.Drawn);
		h.Run("wait 1.5");
		Assert.Equal(GameManager.State.Travelling, Game.m_State);
		Assert.Null(ammo.transform.parent);
		// 4500/60 works out to 75 units per second.
		Assert.Equal(4500f / 60, Speed(ammo), 2);
		Assert.Same(P2.m_Castle.m_CameraTravellingTarget, CameraManager.s_Instance.m_PositionTarget);
		h.Run("wait 6.6");
		Assert.True(ammo == null);
		Assert.Equal(GameManager.State.Play, Game.m_State);
		h.Run("click NextWeapons");
		h.Run("click Fire");
		// The trebuchet needs about 9 s before its ammo travels, against 1.5 s for the baliste.
		h.Run("wait 9");
		Assert.Equal(GameManager.State.Travelling, Game.m_State);
		h.Run("wait 6.1");
		Assert.Equal(GameManager.State.Play, Game.m_State);
		h.Run("click EndTurn");
		Assert.All(P1.m_Weapons, w => Assert.False(w.m_HaveFired));
	}

	[Fact]
	public void Fire_CatapultChargesWhileHeldWithAClampedForce()
	{
		Host h = Built("Catapulte", "Catapulte");
		h.Run("click FirePhase");
		// Holding Fire for 10 creates only one ammo, and it leaves at 2200/60 ≈ 36.67.
		string log = Log(() => h.Run("hold Fire 10"));
		Assert.Single(log.Split('\n'), l => l.Trim() == "Create Ammo");
		h.Run("wait 0.5");
		Assert.Equal(GameManager.State.Travelling, Game.m_State);
		Assert.Equal(2200f / 60, Speed(Game.m_CurrentAmmo), 2);
		h.Run("wait 8");
		h.Run("click EndTurn");
		h.Run("click FirePhase");
		h.Run("hold Fire 200");
		// A 200 hold is clamped and gives 220 × 59.5 / 60 ≈ 218.17, not a speed proportional to
		// the hold.
		Assert.Equal(220 * 59.5f / 60, Speed(Game.m_CurrentAmmo), 2);
	}

	[Fact]
	public void Hit_DamagesOpponentItemsIntoWreckageAndStopsOnTheGround()
	{
		Host h = Built("Baliste", "Trebuchet");
		// After these clicks it is player 2's turn, and player 2's trebuchet has fired.
		foreach (string c in new[] { "FirePhase", "EndTurn", "FirePhase", "Fire" }) h.Run("click " + c);
		h.Run("wait 1.5");
		GameObject ammo = Game.m_CurrentAmmo;
		h.Run("land 50.5 280.5");
		Assert.Equal(20, P2.m_Weapons[0].m_PV);
		// Landing on player 1's baliste removes it from the player and keeps it as a 0-PV wreck on
		// its cell, while the ammo keeps moving.
		h.Run("land 50.5 20.5");
		Assert.Empty(P1.m_Weapons);
		GameItem wreck = Assert.Single(Game.m_DestroyedItems);
		Assert.Equal((Weapon.Type.Baliste, 0, (20, 50)), (((Weapon)wreck).m_Type, wreck.m_PV, Cell(wreck)));
		Assert.NotEqual(Vector3.zero, ammo.rigidbody.velocity);
		// Open ground stops the ammo. About 4 s later play resumes, and the ammo is destroyed
		// within one more second.
		h.Run("land 10.5 100.5");
		Assert.Equal(Vector3.zero, ammo.rigidbody.velocity);
		h.Run("wait 3.9");
		Assert.Equal(GameManager.State.Travelling, Game.m_State);
		h.Run("wait 0.2");
		Assert.Equal(GameManager.State.Play, Game.m_State);
		Assert.True(ammo != null);
		h.Run("wait 1");
		Assert.True(ammo == null);
		h.Run("click EndTurn");
		h.Run("wait 9");
		Assert.Equal(GameManager.State.Edit, Game.m_State);
		// The wreck still occupies its cell in the next Edit phase.
		Assert.False(LevelManager.CheckAreaFree(20, 50, 1, 1));
	}

	[Fact]
	public void Castle_LosesRocksOnceAndTheOtherPlayerWins()
	{
		Host h = Built("Baliste", "Baliste");
		h.Run("click FirePhase");
		h.Run("click Fire");
		h.Run("wait 1.5");
		Castle castle = P2.m_Castle;
		h.Run(LandOn(castle, 1.5f));
		// The same spot hit a second time costs no more rocks, so 6 remain. A hit at the castle's
		// corner cell then removes all of them.
		h.Run(LandOn(castle, 1.5f));
		Assert.Equal((6, false), (castle.m_LeftCastleRocks, castle.m_Destroyed));
		h.Run(LandOn(castle, 0));
		Assert.Equal((0, true), (castle.m_LeftCastleRocks, castle.m_Destroyed));
		// Victory comes only about 5 s after the castle is destroyed.
		h.Run("wait 4.9");
		Assert.NotEqual(GameManager.State.End, Game.m_State);
		h.Run("wait 0.2");
		Assert.Equal(GameManager.State.End, Game.m_State);
		Assert.Contains("VictoryP1", Engine.Drawn);
		GameManager ended = Game;
		h.Run("click Quit");
		// Quit after the end replaces the GameManager with a fresh one that is in Menu and not
		// started.
		Assert.NotSame(ended, Game);
		Assert.Equal((GameManager.State.Menu, false), (Game.m_State, Game.m_GameStarted));
	}

	[Fact]
	public void Camera_EasesToTheBuildViewTheWeaponAndTheShot()
	{
		Host h = Built("Baliste", "");
		Transform camera = Camera.main.transform;
		h.Run("wait 2");
		Assert.True(Vector3.Distance(camera.position, CameraManager.s_Instance.m_BuildTransformP1.position) < 0.1f);
		h.Run("click FirePhase");
		h.Run("wait 3");
		Weapon baliste = Game.m_CurrentWeapon;
		Assert.True(Vector3.Distance(camera.position, baliste.m_CameraTarget.position) < 0.1f);
		AssertLooksAt(camera, baliste.m_Chassis.position);
		h.Run("click Fire");
		// 1.6 s after Fire the shot is travelling, so the camera must be closing on the target
		// castle while it looks at the ammo.
		h.Run("wait 1.6");
		float before = Vector3.Distance(camera.position, P2.m_Castle.m_CameraTravellingTarget.position);
		h.Run("wait 0.5");
		Assert.True(Vector3.Distance(camera.position, P2.m_Castle.m_CameraTravellingTarget.position) < before);
		AssertLooksAt(camera, Game.m_CurrentAmmo.transform.position);
	}

	[Fact]
	public void Rules_GridEdgeZoneMovementAndDestroyedRatio()
	{
		Host h = Started();
		h.Run("wait 0.02");
		Castle castle = P1.m_Castle;
		Assert.True(LevelManager.CheckAreaFree(1, 1, 3, 3));
		// Cells on the grid edge (0) or past 300 are refused, and so are cells inside the castle.
		Assert.False(LevelManager.CheckAreaFree(0, 1, 3, 3));
		Assert.False(LevelManager.CheckAreaFree(299, 150, 3, 3));
		Assert.False(LevelManager.CheckAreaFree(castle.m_xGridPosition + 2, castle.m_yGridPosition, 1, 1));
		// For player 1 a 3-wide item fits at x 148 but not at 149. Player 2 cannot use 150.
		Assert.True(P1.ValidGameItemPosition(148, 10, 3, 3));
		Assert.False(P1.ValidGameItemPosition(149, 10, 3, 3));
		Assert.False(P2.ValidGameItemPosition(150, 10, 3, 3));
		Wall wall = (Game.m_WallsPrefab[Wall.Type.Small] as GameObject).GetComponent<Wall>();
		Assert.True(P1.ValidGameItemMovement(1, 1, wall));
		Assert.False(P1.ValidGameItemMovement(2, 0, wall));
		// With 8 rocks in the castle, 2 left does not count as destroyed but 1 does. Each check
		// needs a frame to pass, so a wait follows.
		castle.m_LeftCastleRocks = 2;
		h.Run("wait 0.02");
		Assert.False(castle.m_Destroyed);
		castle.m_LeftCastleRocks = 1;
		h.Run("wait 0.02");
		Assert.True(castle.m_Destroyed);
	}
}
