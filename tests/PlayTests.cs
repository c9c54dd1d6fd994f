/*
 * Plays the jumping game scene through taps and frames, checking hops, scoring, special clouds,
 * enemies, meteors, pausing and the camera. Play stores edited save data and reloads the play
 * scene, with an optional hook on the map between its first two frames. Next, Tap, Land and Hop
 * walk the player forward one row at a time. Tile keys are a lane from 0 to 4 and a row index
 * joined by a comma, and a tile's line may be negative where its key lane wraps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
	static player P => Scenes.Player;
	static Map M => Scenes.Map;
	static tile T(string key) => M.tileList[key];
	static bool Dead => Game.Dead(P);

	/// <summary>
	/// The save hook runs before SaveData so the reload reads it; the map hook runs after one
	/// frame, once the map exists, and a second frame follows.
	/// </summary>
	static void Play(Action<PlayScene.playerData> save = null, Action<Map> map = null)
	{
		save?.Invoke(PlayScene.s_playerData);
		PlayScene.SaveData();
		Application.LoadLevel("play");
		Frames(1);
		map?.Invoke(M);
		Frames(1);
	}

	/// <summary>
	/// Owns characters 1 to n-1 besides the base, n in all, and selects an owned character as the
	/// skin type.
	/// </summary>
	static void Own(PlayScene.playerData d, int n)
	{
		for (int i = 1; i < n; i++) d.AddHaveCharList(i);
		d.skinType.i = 2;
	}

	/// <summary>
	/// Row is one past the current target, or row 0 when there is none; the lane wraps into 0 to 4,
	/// so line -1 gives key lane 4.
	/// </summary>
	static tile Next(int lane = 0)
	{
		var f = P.Target;
		int line = (f != null ? f.line : 0) + lane;
		return T((line % 5 + 5) % 5 + "," + (f != null ? f.index + 1 : 0));
	}

	// taps a point of the cloud that no other cloud covers
	static void Tap(tile t)
	{
		// Tries the centre and then six offsets, keeping the first point whose ray hits exactly
		// one tile other than the current target; if none qualifies the centre is tapped.
		var c = t.baseImage.transform.position;
		foreach (var d in new[] { Vector2.zero, new Vector2(-0.6f, 0), new Vector2(0.6f, 0), new Vector2(-0.7f, 0.2f), new Vector2(0.7f, -0.2f), new Vector2(-0.7f, -0.2f), new Vector2(0.7f, 0.2f) })
		{
			var pt = c + new Vector3(d.x, d.y, 0);
			if (Physics2D.RaycastAll(pt, Vector2.zero).Count(h => h.collider.CompareTag("tile") && (P.Target == null || h.collider != P.Target.baseImage.collider2D)) == 1) { c = pt; break; }
		}
		Game.Tap(c);
	}

	static void Land(tile t)
	{
		Tap(t);
		bool was = false, still = false;
		// Landing counts only after two frames in a row with rate at 1 outside a super jump, or on
		// death, within 10.
		Game.RunUntil(() => { was = still; still = P.rate >= 1 && !P.super; return Dead || still && was; }, 10);
	}

	/// <summary>
	/// The tile is cleared first so it is a plain cloud.
	/// </summary>
	static void Hop(int lane = 0) { var t = Next(lane); t.ClearTile(); Land(t); }

	static tile TapNext(bool poison = false)
	{
		var t = Next();
		// Setting resets the tile as a plain cloud or, with poison, a deadly one.
		t.Setting(poison);
		Tap(t);
		return t;
	}

	static bool Sounded(string name) => SoundManager.instance.m_audioList.Any(a => a.data.name == name);

	static MoveEnemy Enemy() => M.GetComponentsInChildren<MoveEnemy>().First();

	/// <summary>
	/// Raises enemyMin and enemyMax to 100 and 200.
	/// </summary>
	static void Enemies(Map m) { m.enemyMin = 100; m.enemyMax = 200; }

	[Fact]
	public void BootClearsTheSaveAndReachesPlay()
	{
		PlayScene.s_playerData.gold.i = 50;
		PlayScene.SaveData();
		// Boot(true) wipes the saved gold, unlike the Boot(false) used elsewhere.
		Game.Boot(true);
		Assert.True(Game.InPlay);
		Assert.Equal(0, PlayScene.s_playerData.gold.i);
		Frames(1);
		Assert.Equal("0", P.m_gold.text);
	}

	[Fact]
	public void CheatPackageShowsItsNameAndOkQuits()
	{
		Android.Device.HackPackages.Add("com.cheat");
		var log = new StringWriter();
		var o = Console.Out;
		Console.SetOut(log);
		try { Game.Boot(false); } finally { Console.SetOut(o); }
		Assert.Contains("HACK DETECTED:com.cheat", log.ToString());
		// A listed cheat package stops at the first scene; confirming the dialog quits.
		Assert.Equal("first", Scenes.Current);
		Game.Dialog(true);
		Assert.True(Host.Quitted);
	}

	[Fact]
	public void PlayStartsWithTheTrialCharacterItsSceneryAndTheMap()
	{
		// The trial flag with skin 5 in English gives the Bee, and the flag is consumed.
		Play(d => { PlayScene.s_trial.i = 1; d.skinType.i = 2; d.skinIndex.i = 5; d.language.i = (int)Localizing.LocalType.eng; });
		Assert.Contains(SoundManager.instance.m_audioList, a => a.data.name == "bgm" && a.isPlaying && a.audioSource.loop);
		Assert.Equal("Bee", P.name_down.text);
		Assert.Equal(0, PlayScene.s_trial.i);
		Assert.Equal("bg1(Clone)", P.rootTrans.GetChild(0).name);
		Assert.NotNull(GameObject.Find("snow(Clone)"));
		Assert.Equal("rainbowTrail0(Clone)", P.rainbowTrail.name);
		Assert.Equal(55, M.tileList.Count);
		Assert.False(T("0,0").m_bGameover || T("0,0").bonus);
	}

	[Fact]
	public void RetryFadesThroughLoadingToAFreshPlayKeepingTheMax()
	{
		Play();
		Hop();
		// Landing on poison ends the run so the game-over screen can be used to retry.
		TapNext(true);
		Game.RunUntil(() => Scenes.Gameover.gameObject.activeSelf, 4);
		var old = P;
		int max = PlayScene.s_playerData.max_score.i;
		Game.Send("gameover", "goGame");
		Assert.True(Game.RunUntil(() => Scenes.Current == "loading", 1));
		Assert.True(Game.RunUntil(() => P != old && Game.InPlay, 1));
		Frames(1);
		Assert.Equal(max.ToString(), P.m_max_score.text);
		Assert.True(max > 0);
	}

	[Fact]
	public void HopScoresTheHighestYReachedAndBuildsTenRowsAhead()
	{
		Android.Device.SignedIn = true;
		Play();
		Hop();
		var to = TapNext();
		int top = 0;
		// Runs 60 frames and tracks the highest integer y reached, which the score must equal.
		for (int i = 0; i < 60; i++) { Host.Frame(); top = Math.Max(top, (int)P.transform.position.y); }
		Assert.Same(to, P.Target);
		Assert.Equal(top, P.score);
		Assert.Equal(top, PlayScene.s_playerData.max_score.i);
		Assert.Equal(top.ToString(), P.m_score.text);
		// After two hops, row 11 has already been built.
		Assert.True(M.tileList.ContainsKey("0,11"));
		Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_FIRST_STEP" }, Android.Device.Achievements);
	}

	[Fact]
	public void PassingThroughACoinEatsIt()
	{
		// A chance of 1000 puts coins on many clouds.
		Play(null, m => m.addGoldChance = 1000);
		var t = M.tileList.Values.Where(x => x.index == 0 && x.gold != null).OrderBy(x => Math.Abs(x.line)).First();
		var coin = t.gold;
		t.ClearTile();
		// The nearest row-0 coin is kept and all others removed, so the gold counter can only come
		// from passing through this one.
		foreach (var x in M.tileList.Values.Where(x => x != t && x.gold != null).ToList()) x.ClearGold();
		Tap(t);
		Assert.True(Game.RunUntil(() => t.gold == null, 3));
		Frames(1);
		Assert.Equal("1", P.m_gold.text);
		Assert.False(coin.gameObject.activeSelf);
		// The eaten coin is hidden and returned to the pool.
		Assert.Contains(coin, M.goldPoolList);
		Assert.NotNull(GameObject.Find("coinParticle(Clone)"));
	}

	[Fact]
	public void RainbowCloudChainsSevenSuperJumpsThenHoldsOneSecond()
	{
		Play();
		Hop();
		var b = Next();
		b.ClearTile();
		b.SetBonus();
		Tap(b);
		var jumps = new List<string> { b.name };
		bool trail = true;
		Game.RunUntil(() => {
			// Records each new target during the super jumps and checks the trail is shown for all
			// of them.
			if (P.super && P.Target.name != jumps.Last()) { jumps.Add(P.Target.name); trail &= P.rainbowTrail.activeSelf; }
			return jumps.Count > 1 && !P.super;
		}, 10);
		// The bonus cloud plus seven super jumps make 8, all in lane 0, and the last cloud holds
		// for about one second.
		Assert.Equal(8, jumps.Count);
		Assert.True(trail);
		Assert.All(jumps, j => Assert.StartsWith("0,", j));
		Assert.InRange(P.Target.delay, 0.9f, 1f);
		Assert.NotNull(GameObject.Find("rainbowEffect(Clone)"));
		Game.Wait(1.1f);
		Assert.False(P.rainbowTrail.activeSelf);
	}

	[Fact]
	public void StartBoostJumpsTenRowsUntilScore100()
	{
		Play(d => Own(d, 10));
		// With ten owned, the start cloud carries the rainbow at double scale.
		Assert.True(T("0,0").rainbow.activeSelf);
		Assert.Equal(2f, T("0,0").transform.localScale.x);
		Land(T("0,0"));
		Assert.InRange(P.score, 100, 199);
		Assert.Equal(0, P.Target.index % 10);
		// The boost jumps ten rows at a time until the score reaches 100 to 199, landing at row 30
		// or beyond and holding for about 5.
		Assert.True(P.Target.index >= 30);
		Assert.InRange(P.Target.delay, 4.9f, 5f);
	}

	[Fact]
	public void PoisonCloudKills()
	{
		Play();
		Hop();
		var t = Next();
		t.Setting(true);
		Land(t);
		Assert.True(Dead);
		Assert.Contains(t.GetComponentsInChildren<Transform>(), c => c.name == "poisonEffect(Clone)");
		// a slow frame: the hop is past 0.9 when it reaches the poison
		Play();
		// The second run checks that two frames of 0.5 each still kill on the poison and log no
		// errors.
		Hop();
		TapNext(true);
		var errors = new StringWriter();
		var o = Console.Error;
		Console.SetError(errors);
		try { Host.Frame(0.5f); Host.Frame(0.5f); } finally { Console.SetError(o); }
		Assert.True(Dead);
		Assert.Equal("", errors.ToString());
	}

	[Fact]
	public void SinkingCloudDropsThePlayerBelowTheCamera()
	{
		Play();
		Hop();
		// A plain cloud after the first hop sinks; the player drops with no target.
		Assert.True(Game.RunUntil(() => Dead, 10));
		Assert.True(P.Target == null && Sounded("die_drop"));
		// Death is reached about 8.3 below the camera.
		Assert.InRange(P.follow.transform.position.y - P.transform.position.y, 8.2f, 8.4f);
	}

	[Fact]
	public void EnemiesAbove15WalkWrapKillMidHopAndGoBackToThePool()
	{
		Play(null, Enemies);
		M.Setting(10, 0);
		var es = M.GetComponentsInChildren<MoveEnemy>();
		// One enemy is placed for each tile higher than 15.
		Assert.Equal(M.tileList.Values.Count(t => t.transform.position.y > 15), es.Length);
		var e = es[0].transform;
		float x = e.position.x;
		Frames(1);
		Assert.NotEqual(x, e.position.x);
		e.position = new Vector3(P.transform.position.x + 10.5f, e.position.y, e.position.z);
		Frames(1);
		// 10.5 to the right of the player wraps to about 9.5 to the left, a shift of 20.
		Assert.InRange(e.position.x - P.transform.position.x, -9.6f, -9.4f);
		e.position -= Vector3.up * 30;
		Frames(1);
		// An enemy 30 lower is deactivated and pooled.
		Assert.False(e.gameObject.activeSelf);
		Assert.Contains(es[0], M.moveEnemyPoolList);
		TapNext();
		Game.RunUntil(() => P.rate > 0.3f, 1);
		// Touching the player mid hop kills.
		es[1].transform.position = P.transform.position;
		Frames(2);
		Assert.True(Dead);
	}

	[Fact]
	public void MeteorsFrom800WarnFallKillAndGoBelow()
	{
		Play();
		Hop();
		Frames(60);
		Assert.Null(GameObject.Find("meteo(Clone)"));
		// No meteor falls at a low score; at 1500 one appears within a second.
		P.score = 1500;
		Assert.True(Game.RunUntil(() => GameObject.Find("meteo(Clone)") != null, 1));
		var m = GameObject.Find("meteo(Clone)").transform;
		var w = GameObject.Find("warning(Clone)").transform;
		m.position = new Vector3(P.transform.position.x, m.position.y, m.position.z);
		Frames(1);
		// The warning keeps to the meteor's x.
		Assert.Equal(m.position.x, w.position.x, 3);
		Assert.True(Game.RunUntil(() => Dead, 3));
		Assert.True(Game.RunUntil(() => m == null, 3));
		Assert.True(w != null);
		// The meteor goes first and the warning follows within a second.
		Assert.True(Game.RunUntil(() => w == null, 1));
	}

	[Fact]
	public void DeathSnapshotsThroughTheShareCameraThenShowsGameover()
	{
		Play();
		Hop();
		TapNext(true);
		Assert.True(Game.RunUntil(() => Dead, 3));
		Assert.True(P.shareCamera.gameObject.activeSelf);
		Game.Wait(1.5f);
		// The game-over screen is held back for more than 1.5 after death while the share camera
		// takes the picture.
		Assert.False(Scenes.Gameover.gameObject.activeSelf);
		Assert.True(Game.RunUntil(() => Scenes.Gameover.gameObject.activeSelf, 1));
		Assert.Equal(64, Scenes.Gameover.sharetexture.width);
		Assert.Same(Scenes.Gameover.sharetexture, Scenes.Gameover.picture.texture);
		Assert.False(P.shareCamera.gameObject.activeSelf);
	}

	[Fact]
	public void BackKeyPausesAndATapCountsDownToResume()
	{
		Play();
		TapNext();
		Frames(5);
		Game.Escape();
		float rate = P.rate;
		Frames(30);
		Assert.Equal(rate, P.rate);
		// Back sets the time scale to 0, freezing the hop.
		Assert.Equal(0f, Time.timeScale);
		var pz = P.m_pause;
		Assert.True(pz.image.activeSelf);
		Game.Tap(P.transform.position);
		// A tap starts a 3, 2, 1 count; after it the pause closes and the hop resumes.
		Assert.Equal("3", pz.textCount.text);
		Game.Wait(1.5f);
		Assert.Equal("2", pz.textCount.text);
		Game.Wait(1f);
		Assert.Equal("1", pz.textCount.text);
		Game.Wait(0.6f);
		Assert.False(pz.gameObject.activeSelf);
		Assert.True(Game.RunUntil(() => P.rate == 1f, 1));
	}

	[Fact]
	public void SceneryFollowsThePlayerUpAndAcross()
	{
		Play();
		// Moving both ends of the hop teleports the player.
		P.beginPos = P.targetPos = new Vector3(100, 120, 0);
		Game.Wait(2);
		var cam = P.follow.transform.position;
		// At y 120 the camera settles near 123 and the distance text reads 150.
		Assert.Equal(123f, cam.y, 1);
		Assert.Equal("150", ((distance)UnityEngine.Object.FindObjectOfType(typeof(distance))).textKM.text);
		Assert.True(GameObject.Find("planet") != null && GameObject.Find("station") != null);
		var bg = GameObject.Find("bg0(Clone)").transform;
		Assert.Equal(100f, bg.position.x, 3);
		Assert.Equal(106f, bg.GetComponentInChildren<bgObject>().transform.position.x, 1);
		Assert.Equal(122.8f, bg.GetComponentInChildren<bgDistanceObj>().transform.localPosition.y, 3);
		Assert.Equal(new Vector3(100, cam.y, -99), ((testCamera)UnityEngine.Object.FindObjectOfType(typeof(testCamera))).transform.position);
		Assert.Equal(2.75f, GameObject.Find("moon").transform.localPosition.x, 2);
		P.beginPos = P.targetPos = new Vector3(100, 115, 0);
		Frames(10);
		// Moving the player down to 115 leaves the camera where it was.
		Assert.Equal(cam.y, P.follow.transform.position.y);
	}

	[Fact]
	public void LaneKeysWrapNegativeLanesAndFirstPlayClearsThreeAheadLeftOfLaneZero()
	{
		Play();
		// Key lane 3 is line -2, five lanes round from 3.
		Assert.Equal(-2, T("3,1").line);
		T("4,3").Setting(true);
		Hop(-1);
		// The first play clears the poison three rows ahead in the lane left of 0, and the finger
		// points there.
		Assert.False(T("4,3").m_bGameover);
		Assert.Equal(T("4,3").transform.localPosition, P.finger.localPosition);
		Hop(-1);
		// Key lane 1 at row 11 is line -4 and sits about four lane widths left of lane 0.
		Assert.Equal(-4, T("1,11").line);
		Assert.InRange(T("1,11").transform.position.x - T("0,11").transform.position.x, -4 * Map.lineRange - 1, -4 * Map.lineRange + 1);
		Assert.False(P.finger.gameObject.activeSelf);
	}

	[Fact]
	public void RainbowSearchSkipsPoisonSinkingAndBonusCloudsElseFallsBackTwoAhead()
	{
		Play();
		T("3,3").Setting(true);
		T("3,4").Setting(false);
		// A speed of 1 makes this cloud sink.
		T("3,4").speed = 1;
		T("3,5").ClearTile();
		T("3,5").SetBonus();
		T("3,6").ClearTile();
		// The search from row 1 skips poison, sinking and bonus clouds and returns the plain 3,6.
		Assert.Same(T("3,6"), M.NextRainbowTile(T("3,1")));
		for (int i = 6; M.tileList.ContainsKey("3," + i); i++) T("3," + i).Setting(true);
		// With no plain cloud ahead it falls back to two rows ahead, even though 3,3 is poison.
		Assert.Same(T("3,3"), M.NextRainbowTile(T("3,1")));
	}

	[Fact]
	public void BoostIgnoresTapsAndJumpsOnWhileTheScoreIsUnder300With30Owned()
	{
		Play(d => Own(d, 30));
		Tap(T("0,0"));
		Game.RunUntil(() => P.rate > 0.9f, 1);
		Game.Tap(T("1,1").baseImage.transform.position);
		// During the boost a tap on another cloud is ignored.
		Assert.Same(T("0,0"), P.Target);
		Assert.True(Game.RunUntil(() => P.Target.index == 10, 2));
		P.score = 299;
		// Under 300 with 30 owned the boost carries on to row 20; at 300 it stops there with a
		// hold of about 5.
		Assert.True(Game.RunUntil(() => P.Target.index == 20, 2));
		P.score = 300;
		Game.RunUntil(() => P.rate == 1f && !P.super, 2);
		Assert.Equal(20, P.Target.index);
		Assert.InRange(P.Target.delay, 4.9f, 5f);
	}

	[Fact]
	public void CloudsHold5sUnderScore10ThenLessUntil30ThenNone()
	{
		Play();
		foreach (var (score, hold) in new[] { (9, 5f), (25, 0.25f), (30, 0f) })
		{
			P.score = score;
			var t = Next();
			Hop();
			// Hold is 5 below 10, 0.25 at 25 and 0 from 30, where the cloud sinks at once.
			Assert.InRange(t.delay, hold - 0.1f, hold);
			Assert.Equal(hold == 0, t.speed > 0);
		}
	}

	[Fact]
	public void EnemiesKillOnlyMidHopAndNothingKillsASuperJump()
	{
		Play(null, Enemies);
		Hop();
		// Moves an enemy onto the player for one frame, then 100 up out of reach.
		Action touch = () => {
			var e = Enemy().transform;
			e.position = P.transform.position;
			Frames(1);
			e.position += new Vector3(0, 100, 0);
			Frames(1);
		};
		// Touches at rest, early in a hop and late in a hop must not kill.
		touch();
		TapNext();
		Game.RunUntil(() => P.rate > 0.16f, 1);
		touch();
		Game.RunUntil(() => P.rate > 0.75f, 1);
		touch();
		Game.RunUntil(() => P.rate == 1f, 1);
		var b = Next();
		b.ClearTile();
		b.SetBonus();
		Tap(b);
		Game.RunUntil(() => P.super && P.Target != b && P.rate > 0.3f, 2);
		touch();
		// Neither an enemy nor a camera 9 above kills during a super jump.
		P.follow.transform.position = P.transform.position + Vector3.up * 9;
		Frames(1);
		Assert.False(Dead);
		Game.RunUntil(() => !P.super, 5);
		var cam = P.follow.transform;
		// After the super jump, 8.1 below the camera is survived; 0.2 more kills.
		cam.position = new Vector3(cam.position.x, P.transform.position.y + 8.1f, cam.position.z);
		Frames(3);
		Assert.False(Dead);
		cam.position += Vector3.up * 0.2f;
		Frames(1);
		Assert.True(Dead);
	}

	[Fact]
	public void AnOpenMenuBlocksHopsAndTheBackKey()
	{
		Play();
		var t = Next();
		t.ClearTile();
		Game.Open("option");
		Tap(t);
		Game.Escape();
		Assert.Null(P.Target);
		Assert.False(P.m_pause.gameObject.activeSelf);
		Assert.False(Scenes.Windows["option"].activeSelf);
		Tap(t);
		Assert.Same(t, P.Target);
		Assert.False(P.title.gameObject.activeSelf);
	}

	[Fact]
	public void KoreanNamesTakeTheSuffixByTheirLastSyllable()
	{
		// Angel and basketball names take different Korean endings according to their last
		// syllable.
		foreach (var (c, name) in new[] { (1, "천사여"), (3, "농구공이여") })
		{
			Play(d => { d.language.i = (int)Localizing.LocalType.kr; d.AddHaveCharList(c); d.skinType.i = 2; d.skinIndex.i = c; });
			Assert.Equal(name, P.name_down.text);
		}
	}
}
