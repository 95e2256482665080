// The host that does Unity's part and no more: it loads the scene, runs frames of the engine stand-in with the
// input of the typed commands, and prints what the game shows after each command.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public class Host
{
	Touch[] m_Touches = new Touch[0];
	Vector2 m_Position;

	public Host()
	{
		Engine.Load(Scene.Build);
		Frame(null, null);
	}

	public bool Ended { get { return Engine.Quitting; } }

	public static void Main()
	{
		Host host = new Host();
		Console.WriteLine(host.Status());
		string line;
		while (!host.Ended && (line = Console.ReadLine()) != null)
			Console.WriteLine(host.Run(line));
	}

	// click NAME, hold NAME N, touch X Y, drag X Y, release, wait S, land X Y.
	public string Run(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (w[0])
			{
				case "click": Frame(w[1], null); break;
				case "hold":
					for (int i = int.Parse(w[2]); i > 0; i--) Frame(null, w[1]);
					// Let go: the game sees the release two frames later.
					for (int i = 0; i < 3; i++) Frame(null, null);
					break;
				case "touch": Touch(TouchPhase.Began, Number(w[1]), Number(w[2])); break;
				case "drag": Touch(TouchPhase.Moved, Number(w[1]), Number(w[2])); break;
				case "release": Touch(TouchPhase.Ended, m_Position.x, m_Position.y); break;
				case "wait":
					for (int i = (int)Math.Round(Number(w[1]) * 60); i > 0; i--) Frame(null, null);
					break;
				case "land":
					GameObject ammo = GameManager.s_Instance.m_CurrentAmmo;
					if (!ammo) return "no ammo in flight";
					Engine.Land(ammo, Number(w[1]), Number(w[2]));
					Frame(null, null);
					break;
				default: return "unknown command: " + line;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
		{
			return "usage: click NAME | hold NAME N | touch X Y | drag X Y | release | wait S | land X Y";
		}
		return Ended ? "quit" : Status();
	}

	static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

	// Began on its first frame, Moved when it moves, Ended on release; held (Stationary) in between.
	void Touch(TouchPhase phase, float x, float y)
	{
		Vector2 move = m_Touches.Length > 0 ? new Vector2(x - m_Position.x, y - m_Position.y) : new Vector2(0, 0);
		m_Position = new Vector2(x, y);
		m_Touches = new[] { new Touch { phase = phase, position = m_Position } };
		Frame(null, null, move);
		m_Touches = phase == TouchPhase.Ended ? new Touch[0] : new[] { new Touch { phase = TouchPhase.Stationary, position = m_Position } };
	}

	void Frame(string clicked, string held, Vector2 move = default(Vector2))
	{
		Engine.Frame(m_Touches, move, clicked, held);
	}

	public string Status()
	{
		GameManager gm = GameManager.s_Instance;
		StringBuilder s = new StringBuilder();
		s.AppendLine("state " + gm.m_State + ", player " + (gm.m_CurrentPlayer == gm.m_Player1 ? 1 : 2) + ", points " + gm.m_CurrentPlayer.m_CurrentAP);
		s.AppendLine("screen: " + string.Join(" ", Engine.Drawn));
		foreach (Player p in new[] { gm.m_Player1, gm.m_Player2 })
		{
			Castle c = p.m_Castle;
			s.Append(p.name + ": castle (" + c.m_xGridPosition + ", " + c.m_yGridPosition + ") rocks " + c.m_LeftCastleRocks + "/" + c.m_MaxCastleRocks
				+ " shown " + c.GetComponentsInChildren<Rock>().Count(r => r.renderer.enabled));
			foreach (GameItem item in p.m_Weapons.Cast<GameItem>().Concat(p.m_Walls)) s.Append("; " + Item(item) + " PV " + item.m_PV);
			s.AppendLine();
		}
		if (gm.m_DestroyedItems.Count > 0) s.AppendLine("wreckage: " + string.Join("; ", gm.m_DestroyedItems.Select(Item)));
		Weapon w = gm.m_CurrentWeapon;
		if (w)
		{
			Transform arm = w is Baliste b ? b.balisteArm : w is Catapulte cat ? cat.catapulteArm : ((Trebuchet)w).trebuchetCorde;
			s.AppendLine("weapon " + Item(w) + " rotation " + w.transform.rotation.eulerAngles + " arm " + arm.localRotation.eulerAngles);
		}
		if (gm.m_CurrentAmmo) s.AppendLine("ammo " + gm.m_CurrentAmmo.transform.position + " velocity " + gm.m_CurrentAmmo.rigidbody.velocity);
		s.Append("camera " + Camera.main.transform.position);
		return s.ToString();
	}

	static string Item(GameItem item) { return item.name + " (" + item.m_xCurrentGridPosition + ", " + item.m_yCurrentGridPosition + ")"; }
}
