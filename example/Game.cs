// The host's commands: boot, hops, waits, keys, windows, buttons and the device's dialogs.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Frame time of one step, 1/60 s, so a wait of 5 seconds runs at most 300 frames; RunUntil, Wait
/// and Hop all count time in these steps, not in real time.
/// </summary>
public static class Game
{
	public const float Dt = 1f / 60f;
	/// <summary>
	/// Reads the player's non-public instance field "die" by reflection; Dead casts its value to
	/// bool on every call.
	/// </summary>
	static readonly FieldInfo dieField = typeof(player).GetField("die", BindingFlags.NonPublic | BindingFlags.Instance);

	/// <summary>
	/// In play only when a player has been built and the map already holds at least one cloud.
	/// </summary>
	public static bool InPlay { get { return Scenes.Player != null && Scenes.Map.tileList.Count > 0; } }
	public static bool Dead(player p) { return (bool)dieField.GetValue(p); }

	/// <summary>
	/// Checks done before each frame and then advances one Dt frame. It returns false at once if
	/// the host has quit, and checks done one last time after the time runs out; a 0.1 s wait runs
	/// about six frames.
	/// </summary>
	public static bool RunUntil(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds; t += Dt)
		{
			if (Host.Quitted) return false;
			if (done()) return true;
			Host.Frame(Dt);
		}
		return done();
	}

	/// <summary>
	/// done is never true, so this always runs the full number of frames unless the host quits.
	/// </summary>
	public static void Wait(float seconds) { RunUntil(() => false, seconds); }

	// runs frames in real time too, for answers that come over the network
	public static bool RunReal(Func<bool> done, float seconds)
	{
		var watch = Stopwatch.StartNew();
		while (watch.Elapsed.TotalSeconds < seconds && !Host.Quitted)
		{
			if (done()) return true;
			Host.Frame(Dt);
			System.Threading.Thread.Sleep(5);
		}
		return done();
	}

	public static void Boot(bool clear)
	{
		// Scenes must be registered before LoadLevel so that "first" resolves, and Clear is set
		// first because BuildFirst reads it. The wait also ends when a device dialog opens,
		// because the game stops there until it is answered.
		Scenes.Register();
		Scenes.Clear = clear;
		Application.LoadLevel("first");
		RunUntil(() => InPlay || Android.Device.OpenDialog != null, 15f);
	}

	public static void Tap(Vector3 world)
	{
		// The screen point comes from the main camera, so where the tap lands depends on where the
		// camera is now.
		Vector3 s = Camera.main.WorldToScreenPoint(world);
		Host.Touch(new Vector2(s.x, s.y));
		Host.Frame(Dt);
	}

	public static string Hop(int lane = 0)
	{
		// Waits up to 5 s for a live player, for example after a death or a scene load.
		RunUntil(() => InPlay && !Dead(Scenes.Player), 5f);
		player p = Scenes.Player;
		if (p == null || Dead(p)) return "hop: no player in play";
		// as a player would, waits until the camera has caught up enough for the tap to land where it is aimed
		Transform cam = Camera.main.transform;
		Vector3 seen = Vector3.zero;
		// settled compares the camera with its position one frame earlier, so the first check is
		// against zero; the wait ends once a frame moves the camera less than 0.1 units, or after
		// 2 s.
		RunUntil(() => { bool settled = (cam.position - seen).magnitude < 0.1f; seen = cam.position; return settled; }, 2f);
		// from is the cloud the player stands on; the tap aims at the cloud one row ahead of it.
		tile from = p.Target;
		string key = Key(from, lane);
		tile to;
		if (!Scenes.Map.tileList.TryGetValue(key, out to)) return "hop: no cloud " + key;
		Tap(to.baseImage.transform.position);
		// The tap went to the very next frame, so a Target that is still from means no hop began.
		if (p.Target == from) return "hop: the tap on " + key + " started no hop";
		bool still = false;
		// Landing means two frames in a row with a target, rate at 1 (the move clip ends there)
		// and no super hop. Death ends the wait at once, and the whole wait is capped at 30 s.
		RunUntil(() => {
			bool was = still;
			still = p.Target != null && p.rate >= 1f && !p.super;
			return Dead(p) || still && was;
		}, 30f);
		bool dead = Dead(p);
		// After a death, waits for the gameover window so that the reported score and gold have
		// settled.
		if (dead) RunUntil(() => Scenes.Gameover.gameObject.activeSelf, 5f);
		return string.Format("hop {0}: {1}, score {2}, max {3}, gold {4}{5}", key,
			dead ? (to.m_bGameover ? "died on a poison cloud" : "died") : "cloud " + p.Target.name, p.score, PlayScene.s_playerData.max_score.i, PlayScene.s_playerData.gold.i,
			dead ? "" : ", next row: " + NextRow(p.Target));
	}

	// the map's key of the cloud one row ahead of from, LANE beside it
	static string Key(tile from, int lane)
	{
		int line = (from != null ? from.line : 0) + lane;
		return ((line % 5 + 5) % 5) + "," + (from != null ? from.index + 1 : 0);
	}

	// the kinds of the clouds one row ahead, by hop lane
	static string NextRow(tile from)
	{
		var kinds = new System.Collections.Generic.List<string>();
		// Looks at lanes -2 to 2, skips keys the map lacks, and lists only clouds with a kind, for
		// example "-1 poison, 2 coin"; it returns "plain" when none has one.
		for (int lane = -2; lane <= 2; lane++)
		{
			tile t;
			if (!Scenes.Map.tileList.TryGetValue(Key(from, lane), out t)) continue;
			string kind = (t.m_bGameover ? " poison" : "") + (t.bonus ? " rainbow" : "") + (t.gold != null && t.gold.gameObject.activeSelf ? " coin" : "");
			if (kind != "") kinds.Add(lane + kind);
		}
		return kinds.Count > 0 ? string.Join(", ", kinds) : "plain";
	}

	public static void Escape()
	{
		Host.Key(KeyCode.Escape);
		Host.Frame(Dt);
	}

	public static string Open(string name)
	{
		GameObject w;
		// A missing name and a destroyed object both fail. Like Send, it returns null on success,
		// which makes Program echo the command instead of an error.
		if (!Scenes.Windows.TryGetValue(name, out w) || w == null) return "open: no window " + name;
		w.SetActive(true);
		Host.Frame(Dt);
		return null;
	}

	public static string Send(string name, string method, string arg = null)
	{
		// GameObject.Find only finds active objects, so the target must be showing.
		GameObject g = GameObject.Find(name);
		if (g == null) return "send: no active object " + name;
		// The manager object is the one the device stub sends its answers to, so buttons are kept
		// off it.
		if (g.GetComponent<BelraTroManager>() != null) return "send: " + name + " takes the device's answers, not buttons";
		if (arg == null) g.SendMessage(method);
		else
		{
			// Takes the first public or non-public instance method of that name with exactly one
			// parameter on any component. The argument is converted to that parameter's type with
			// the invariant culture, so "3" becomes int 3. With no such method it goes as a
			// string, and an object parameter gets the raw string.
			var m = g.GetComponents<Component>().SelectMany(c => c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 1);
			Type type = m != null ? m.GetParameters()[0].ParameterType : typeof(string);
			g.SendMessage(method, type == typeof(object) ? arg : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture));
		}
		Host.Frame(Dt);
		return null;
	}

	public static void Dialog(bool ok)
	{
		// Answer clears OpenDialog before replying; the short run then lets the game handle the
		// reply.
		Android.Device.Answer(ok);
		RunUntil(() => false, 0.1f);
	}

	public static void Promo(string code)
	{
		// The wait ends when gold changes or another device dialog opens. It runs in real time
		// because a promo reply may come over the network.
		int gold = PlayScene.s_playerData.gold.i;
		Android.Device.Promo(code);
		RunReal(() => PlayScene.s_playerData.gold.i != gold || Android.Device.OpenDialog != null, 3f);
	}

	public static string Status()
	{
		var d = PlayScene.s_playerData;
		string[] chars = Scenes.Chars;
		// Each owned index is shown by its character name, and an index outside Chars is shown as
		// the raw number.
		string owned = string.Join(",", d.GetHaveCharList().Select(c => c.i >= 0 && c.i < chars.Length ? chars[c.i] : c.i.ToString()));
		// Only windows active in the hierarchy count, so a window whose parent is hidden is not
		// listed.
		string open = string.Join(",", Scenes.Windows.Where(w => w.Value != null && w.Value.activeInHierarchy).Select(w => w.Key));
		title t = Scenes.Player != null ? Scenes.Player.title : null;
		string marks = t == null ? "" : (t.achiveNew.activeInHierarchy ? " achive" : "") + (t.collectionNew.activeInHierarchy ? " collection" : "");
		return string.Format("scene {0}, score {1}, max score {2}, gold {3}, owned [{4}], open windows [{5}]{6}",
			Scenes.Current + (Scenes.Player != null && Scenes.Player.m_skin.obj != null ? ", character " + Scenes.Player.m_skin.GetCharName() : ""), Scenes.Player != null ? Scenes.Player.score : 0, d.max_score.i, d.gold.i, owned, open,
			(marks != "" ? ", new marks" + marks : "") + (Android.Device.OpenDialog != null ? ", device dialog " + Android.Device.OpenDialog : ""));
	}
}
