/*
 * Tests for the game's service singletons: localized text, pooled sound with fades, saved player
 * data, the one-at-a-time server protocol queue, the device bridge manager, and effects that end
 * themselves. Each test changes shared static state such as PlayScene.s_playerData, PlayerPrefs,
 * SoundManager.instance and Network.instance. It then advances frames with Frames or Host.Frame,
 * so scheduled work and Update callbacks run before the asserts read the result. Network tests
 * start a local GameServer and point Network at its Url. Game.RunReal polls a condition in real
 * time up to a limit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Android;
using UnityEngine;
using Xunit;

public class LocalizingTests : GameTest
{
	[Fact]
	public void TextsComeInTheSavedLanguage()
	{
		// The saved language index alone picks the table, so setting it is enough for GetText to
		// answer in that language.
		PlayScene.s_playerData.language.i = (int)Localizing.LocalType.jp;
		Assert.Equal("キャンセル", Localizing.instance.GetText("cancel"));
		// An unknown key yields an empty string rather than throwing.
		Assert.Equal("", Localizing.instance.GetText("no_such_cid"));
	}

	[Fact]
	public void FreshInstallTakesTheSystemLanguageElseEnglish()
	{
		CultureInfo ui = CultureInfo.CurrentUICulture, cc = CultureInfo.CurrentCulture;
		// Both cultures are saved and restored in the finally block, so later tests don't run
		// under the last culture tried.
		try
		{
			// Each pair is a culture and the expected text for "language"; it-IT and nl-NL have no
			// table of their own and fall back to English.
			foreach (var (culture, text) in new[] { ("ko-KR", "언어"), ("fr-FR", "Langue"), ("zh-Hant", "語言"), ("it-IT", "Language"), ("nl-NL", "Language") })
			{
				CultureInfo.CurrentUICulture = CultureInfo.CurrentCulture = new CultureInfo(culture);
				// Clearing saved data makes loadLanguageType take the fresh-install path, which
				// reads the current culture.
				PlayScene.ClearData();
				Localizing.instance.loadLanguageType();
				Assert.Equal(text, Localizing.instance.GetText("language"));
			}
		}
		finally { CultureInfo.CurrentUICulture = ui; CultureInfo.CurrentCulture = cc; }
	}
}

public class SoundTests : GameTest
{
	/// <summary>
	/// One frame is advanced after InitResource so the manager has started before tests read
	/// instance and state.
	/// </summary>
	static SoundManager Ready()
	{
		SoundManager.InitResource();
		Frames(1);
		return SoundManager.instance;
	}

	[Fact]
	public void PlaysOneShotsAndLoopsAndStopsByNameOrAll()
	{
		var sm = Ready();
		Assert.Equal(SoundManager.eState.Idle, sm.state);
		SoundManager.PlaySound("coin");
		var bgm = SoundManager.PlaySoundLoop("bgm");
		// The pool lists its sources in the order they were first played.
		Assert.Equal(new[] { "coin", "bgm" }, sm.m_audioList.Select(a => a.audioSource.clip.name));
		Assert.True(bgm.audioSource.loop && bgm.isPlaying);
		// A loop plays at its clip volume, 0.6 for bgm.
		Assert.Equal(0.6f, bgm.volume);
		SoundManager.StopFromName("bgm");
		Assert.False(bgm.isPlaying);
		// Stopping by name leaves the coin one-shot playing.
		Assert.True(sm.m_audioList[0].isPlaying);
		SoundManager.PlaySoundLoop("bgm");
		SoundManager.StopAll();
		Assert.DoesNotContain(sm.m_audioList, a => a.isPlaying);
		Assert.Null(SoundManager.PlaySoundLoop("no_such_sound"));
		SoundManager.PlaySound("no_such_sound");
		// Only one pooled source remains, so neither call with an unknown name added a source.
		Assert.Single(sm.m_audioList);
	}

	[Fact]
	public void PoolReusesOnlyFinishedOneShots()
	{
		var sm = Ready();
		SoundManager.PlaySoundLoop("coin");
		SoundManager.StopAll();
		SoundManager.PlaySound("coin");
		SoundManager.PlaySound("coin");
		// The second coin can't take over the first while it still plays, so two sources exist.
		Assert.Equal(2, sm.m_audioList.Count);
		// Ten frames let the coin clips finish, so "eat" takes finished slot 0 instead of growing
		// the list, while slot 1 keeps its coin data.
		Frames(10);
		SoundManager.PlaySound("eat");
		Assert.Equal(2, sm.m_audioList.Count);
		Assert.Equal("eat", sm.m_audioList[0].data.name);
		Assert.Equal("coin", sm.m_audioList[1].data.name);
	}

	[Fact]
	public void FadeInRisesToTheClipVolumeAndFadeOutRemovesTheSource()
	{
		var sm = Ready();
		var c = SoundManager.PlaySoundLoopFadeIn("bgm", 2f);
		// A fade-in starts silent and climbs toward the clip volume.
		Assert.Equal(0f, c.volume);
		Frames(60);
		// At 60 frames per second, 60 frames is 1 s of the 2 s fade, so the volume is half of 0.6,
		// about 0.3.
		Assert.InRange(c.volume, 0.29f, 0.31f);
		Frames(70);
		// After 130 frames, more than the 120 the fade needs, the volume holds at 0.6.
		Assert.Equal(0.6f, c.volume, 3);
		c.FadeOut(1f);
		Frames(30);
		// Halfway through a 1 s fade-out the volume is again about 0.3.
		Assert.InRange(c.volume, 0.29f, 0.31f);
		Frames(32);
		// Once the fade-out ends, the source leaves the pool and its AudioSource is destroyed;
		// Unity's == reports a destroyed object as null.
		Assert.DoesNotContain(c, sm.m_audioList);
		Assert.True(c.audioSource == null);
	}
}

public class SaveTests : GameTest
{
	[Fact]
	public void SaveSurvivesARestart()
	{
		var d = PlayScene.s_playerData;
		d.gold.i = 123;
		d.AddHaveCharList(5);
		d.custumChar.Add(new PlayScene.CustumData(1, "face.png"));
		PlayScene.s_cumulative_score.i = 4567;
		PlayScene.s_isLike = 1;
		PlayScene.SaveData();
		// Host.Reset stands for a restart, and the fresh playerData ensures every asserted value
		// comes back from storage, not memory.
		Host.Reset();
		PlayScene.s_playerData = new PlayScene.playerData();
		PlayScene.s_isLike = 0;
		PlayScene.LoadData();
		d = PlayScene.s_playerData;
		Assert.Equal(123, d.gold.i);
		// Character 0 is owned from the start, so the list holds 0 and the added 5.
		Assert.Equal(new[] { 0, 5 }, d.GetHaveCharList().Select(c => c.i));
		Assert.Equal("face.png", d.custumChar[0].fileName);
		Assert.Equal(1, d.custumChar[0].idx.i);
		Assert.Equal(4567, PlayScene.s_cumulative_score.i);
		Assert.Equal(1, PlayScene.s_isLike);
	}

	[Fact]
	public void TamperedValueReadsZero()
	{
		var gold = PlayScene.s_playerData.gold;
		gold.i = 50;
		// The private second copy is overwritten with one taken from a value of 9999, so the two
		// copies disagree and reading gold gives 0.
		var copy2 = typeof(class_secure_xor).GetField("encrypt_value2", BindingFlags.NonPublic | BindingFlags.Instance);
		copy2.SetValue(gold, copy2.GetValue(new class_secure_xor { i = 9999 }));
		Assert.Equal(0, gold.i);
	}

	[Fact]
	public void LoadAppliesSoundOffKeepsDataOnACorruptSaveAndStartsOverWithNone()
	{
		PlayScene.s_playerData.sound.i = 1;
		PlayScene.s_playerData.gold.i = 7;
		PlayScene.SaveData();
		PlayScene.LoadData();
		// A sound value of 1 means off, and loading applies it by muting AudioListener.
		Assert.Equal(0f, AudioListener.volume);
		PlayerPrefs.SetString("data", "broken");
		PlayScene.s_playerData.gold.i = 8;
		// A corrupt "data" entry is ignored, and the in-memory gold of 8 stays.
		PlayScene.LoadData();
		Assert.Equal(8, PlayScene.s_playerData.gold.i);
		PlayScene.SaveData();
		PlayerPrefs.SetString("data2", "broken");
		PlayScene.s_playerData.gold.i = 9;
		// With only "data2" broken, gold 8 still loads from "data", but the cumulative score
		// resets to 0.
		PlayScene.LoadData();
		Assert.Equal(8, PlayScene.s_playerData.gold.i);
		Assert.Equal(0, PlayScene.s_cumulative_score.i);
		PlayerPrefs.DeleteAll();
		// With no saved keys at all, loading starts over from defaults.
		PlayScene.LoadData();
		Assert.Equal(0, PlayScene.s_playerData.gold.i);
		Assert.Equal(0, PlayScene.s_playerData.sound.i);
	}

	[Fact]
	public void UpgradesFollowTheOwnedCount()
	{
		var want = new Dictionary<int, string> {
			{ 4, "1 0 0 0 1 0" }, { 5, "1.2 0 0 0 1 0" }, { 9, "1.2 0 0 0 1 0" }, { 10, "1.2 100 0 0 1 0" }, { 15, "1.2 100 1 0 1 0" },
			{ 20, "1.2 200 1 0 1 0" }, { 25, "1.2 200 1 10 1 0" }, { 30, "1.2 300 1 10 1 0" }, { 35, "1.2 300 1 10 0.9 0" }, { 39, "1.2 300 1 10 0.9 0" }, { 40, "1.2 300 1 10 0.9 1" } };
		// Each pass adds character owned-1, so after pass n exactly n characters are owned; only
		// the counts in want are checked. Each upgrade steps in at a multiple of five: rainbow
		// speed 1.2 at 5, start boost 100/200/300 at 10/20/30, one extra rainbow at 15, gold
		// chance 10 at 25, cloud rate 0.9 at 35 and one more rainbow at 40.
		for (int owned = 1; owned <= 40; owned++)
		{
			PlayScene.s_playerData.AddHaveCharList(owned - 1);
			string got = string.Join(" ", PlayScene.GetRainbowSpeed(), PlayScene.GetStartBoost(), PlayScene.GetAddRainbowCount(),
				PlayScene.GetAddGoldChance(), PlayScene.CloudSpeedRate(), PlayScene.GetRainbowMore());
			if (want.ContainsKey(owned)) Assert.Equal(want[owned], got);
		}
	}
}

public class NetworkTests : GameTest
{
	[Fact]
	public void ProtocolsReachTheServerAndTheRepliesComeBack()
	{
		// Port 0 lets the system choose a free port. "GIFT" is the promotion code the server
		// accepts.
		using (var server = GameServer.Server.Start(0, "GIFT"))
		{
			Network.instance.SetGameServerURL(server.Url);
			// Pay marks the sku as paid on the server, so the payment reply reports success.
			server.Pay("item_axe");
			bool promoted = false;
			bool? paid = null;
			Network.SendProtocol(new Protocol_Promotion("GIFT", p => promoted = true));
			Assert.True(Game.RunReal(() => promoted, 5));
			var payment = new JSONObject();
			payment.AddField("sku", "item_axe");
			Network.SendProtocol(new Protocol_Payment(payment, (p, ok) => paid = ok));
			Assert.True(Game.RunReal(() => paid == true, 5));
		}
	}

	[Fact]
	public void UnknownCodeAndUnpaidSkuAreRefused()
	{
		using (var server = GameServer.Server.Start(0, "GIFT"))
		{
			Network.instance.SetGameServerURL(server.Url);
			bool promoted = false;
			bool? paid = null;
			Network.SendProtocol(new Protocol_Promotion("WRONG", p => promoted = true));
			var payment = new JSONObject();
			payment.AddField("sku", "item_axe");
			var pay = new Protocol_Payment(payment, (p, ok) => paid = ok);
			// sent again each frame: dropped while the promotion is in flight
			Assert.True(Game.RunReal(() => { if (paid == null) Network.SendProtocol(pay); return paid != null; }, 5));
			// Neither the wrong code nor the unpaid sku reported success.
			Assert.False(paid.Value || promoted);
		}
	}

	[Fact]
	public void OneRequestAtATimeUntilTheTimeOut()
	{
		using (var server = GameServer.Server.Start(0, "GIFT"))
		{
			// Hang returns a URL that never answers, so the first request stays outstanding.
			var hang = Hang(out string url);
			try
			{
				int answers = 0;
				Network.instance.SetGameServerURL(url);
				Network.SendProtocol(new Protocol_Promotion("GIFT", p => answers++));
				Network.instance.SetGameServerURL(server.Url);
				// This request is sent while the hung one is outstanding and gets no answer.
				Network.SendProtocol(new Protocol_Promotion("GIFT", p => answers++));
				Game.RunReal(() => answers > 0, 0.5f);
				Assert.Equal(0, answers);
				// 110 seconds of game time is not yet enough for the hung request to time out, so
				// the next send is still refused.
				for (int s = 0; s < 110; s++) Host.Frame(1f);
				Network.SendProtocol(new Protocol_Promotion("GIFT", p => answers++));
				Game.RunReal(() => answers > 0, 0.5f);
				Assert.Equal(0, answers);
				// Ten more seconds passes the timeout, and a new request then reaches the real
				// server.
				Host.Frame(10f);
				Network.SendProtocol(new Protocol_Promotion("GIFT", p => answers++));
				Assert.True(Game.RunReal(() => answers > 0, 5));
			}
			finally { hang.Stop(); }
		}
	}
}

public class DeviceTests : GameTest
{
	[Fact]
	public void ManagerCallsReachTheDeviceAndItsAnswersComeBack()
	{
		var bm = BelraTroManager.instance;
		bm.useAlarm(false);
		Assert.False(bm.isAlarm());
		bm.regiestAlarm("t", "m", 1000);
		// The fake Device records an alarm as title|message|time.
		Assert.Equal(new[] { "t|m|1000" }, Device.Alarms);
		bm.cancelAlarm();
		Assert.Empty(Device.Alarms);
		bm.regiestGCM("push://x");
		Assert.Equal("push://x", Device.Gcm);
		Assert.Equal(Device.Uuid, bm.GetDeviceUUID());
		Assert.NotEmpty(bm.GetDeviceLanguage());
		// With no matching packages, the list comes back as "[]".
		Assert.Equal("[]", bm.getHackPackage());
		using (var server = GameServer.Server.Start(0, "GIFT"))
			Assert.Equal("{\"result\":true}", bm.SSLConnect(server.Url + "promotion", "{\"code\":\"GIFT\"}"));
		Device.GalleryFile = Path.Combine(Host.DataPath, "pic.png");
		File.WriteAllBytes(Device.GalleryFile, new byte[] { 1, 2, 3 });
		byte[] picked = null;
		bm.PickImage(b => picked = b);
		bm.signInGpgs();
		bm.AchievementUnlockFromIdx(BelraTroManager.Achievement.first_step);
		bm.submitScore(42);
		var ads = new List<int>();
		bm.ShowAds(ads.Add);
		// Image, sign-in, achievement, score and ad results come back on the next frame.
		Frames(1);
		Assert.Equal(new byte[] { 1, 2, 3 }, picked);
		Assert.True(bm.isSignedInGpgs());
		Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_FIRST_STEP" }, Device.Achievements);
		Assert.Equal(42, Device.BestScores["YOUR_LEADERBOARD_ID"]);
		// The ad callback receives the codes 0, 2 and 1 in that order.
		Assert.Equal(new[] { 0, 2, 1 }, ads);
		bool? ok = null;
		bm.SystemMessage("hi", r => ok = r);
		Assert.Equal("systemMessage", Device.OpenDialog);
		// The dialog is answered false, and the result arrives one frame later along with the
		// promotion code.
		Device.Answer(false);
		string code = null;
		bm.Promotion(c => code = c);
		Device.Promo("GIFT");
		Frames(1);
		Assert.False(ok);
		Assert.Equal("GIFT", code);
	}

	[Fact]
	public void SignedOutAlarmOffNoPictureAndClearCodeBranches()
	{
		var bm = BelraTroManager.instance;
		// While signed out, achievements and scores are dropped.
		bm.AchievementUnlock("a");
		bm.submitScore(42);
		Assert.Empty(Device.Achievements);
		Assert.Empty(Device.BestScores);
		// The "alram" pref set to 0 turns alarm registration off.
		PlayerPrefs.SetInt("alram", 0);
		bm.regiestAlarm("t", "m", 1);
		Assert.Empty(Device.Alarms);
		bool picked = false;
		bm.PickImage(b => picked = true);
		// A connection to a closed port returns an empty string.
		Assert.Equal("", bm.SSLConnect("http://127.0.0.1:1/", "x"));
		bm.ShowLeaderboard();
		Assert.True(Device.SignedIn);
		PlayScene.s_playerData.gold.i = 500;
		// The code "clear" never reaches the callback, which would throw; it sets gold to 0
		// instead.
		bm.Promotion(c => throw new Exception("clear is no code"));
		Device.Promo("clear");
		Frames(2);
		Assert.False(picked);
		Assert.Equal(0, PlayScene.s_playerData.gold.i);
	}
}

public class EffectTests : GameTest
{
	[Fact]
	public void EffectsEndThemselvesAndHelpersSetTheirTexts()
	{
		SoundManager.InitResource();
		var root = Scenes.Obj("root");
		var prefabs = Scenes.Prefabs();
		var particle = UnityEngine.Object.Instantiate(Scenes.Particle("particle", prefabs));
		var idle = Scenes.Particle("idle", prefabs);
		// This particle doesn't play on awake but must still end on its own.
		idle.GetComponent<ParticleSystem>().playOnAwake = false;
		var held = UnityEngine.Object.Instantiate(idle);
		var spine = UnityEngine.Object.Instantiate(Scenes.Spine("spine", prefabs));
		var share = Scenes.Sprite("share", root);
		share.AddComponent<shareSprite>();
		var label = Scenes.Label("ok", root);
		var packText = Scenes.Text("pack", root);
		var inner = Scenes.Text("inner", packText.gameObject);
		inner.gameObject.SetActive(false);
		packText.gameObject.AddComponent<tk2dTextMeshPack>().text = "12";
		var body = Scenes.Obj("body", root);
		var walk = body.AddComponent<SkeletonAnimation>();
		var pattern = body.AddComponent<Enemy_Patten>();
		pattern._ani = walk;
		Scenes.Obj("sound", root).AddComponent<AttachSound>().soundName = "move";
		Frames(2);
		// The spine effect destroys itself within two frames.
		Assert.False(spine);
		Assert.Equal("bt_share_android", share.GetComponent<tk2dSprite>().spriteName);
		// The label's key "ok" is replaced with its localized text.
		Assert.Equal("OK", label.text);
		Assert.Equal("12", packText.text);
		// The pack's text also reaches its inactive child.
		Assert.Equal("12", inner.text);
		Assert.Equal("move_R", walk.animationName);
		Assert.Contains(SoundManager.instance.m_audioList, a => a.data.name == "move" && a.isPlaying);
		pattern.right = false;
		Frames(1);
		Assert.Equal("move_L", walk.animationName);
		// Both particles outlive 85 frames and are gone within 10 more, including the one that
		// never played.
		Frames(60 + 25);
		Assert.True(particle);
		Assert.True(held);
		Frames(10);
		Assert.False(particle);
		Assert.False(held);
	}

	[Fact]
	public void SpineEffectSetInTheInspectorEndsOnlyAfterResetOrSetting()
	{
		var g = Scenes.Obj("fx");
		var ani = g.AddComponent<SkeletonAnimation>();
		ani.animationName = "play";
		g.SetActive(false);
		// The component is added while the object is inactive, with ani set by hand as an
		// inspector would set it.
		var fx = g.AddComponent<Managed_Spine_Animation>();
		fx.ani = ani;
		g.SetActive(true);
		Frames(2);
		// The object survives until Setting is called, then ends within two frames.
		Assert.True(g);
		fx.Setting(new SkeletonDataAsset(), "play", "default");
		Frames(2);
		Assert.False(g);
	}

	[Fact]
	public void AttachedEnemyWrapsAcrossFourLanesAndGoesWhenFarBelow()
	{
		Application.LoadLevel("play");
		Game.Hop();
		var p = Scenes.Player;
		Assert.NotNull(p.Target);
		var a = GameObject.Find("attachEnemy").GetComponent<AttachEnemy>();
		// Four lanes behind the target, the enemy wraps to the lane just past it.
		a.line = p.Target.line - 4;
		Frames(1);
		Assert.Equal(7 * Map.lineRange, a.transform.position.x, 3);
		Assert.Equal(p.Target.line + 1, a.line);
		// The trail time is 0 on the frame of the wrap and back to 0.5 on the next frame.
		Assert.Equal(0f, a.trail.time);
		Frames(1);
		Assert.Equal(0.5f, a.trail.time);
		// Nine units below the player, the enemy destroys itself.
		a.transform.position = new Vector3(0, p.transform.position.y - 9, 0);
		Frames(1);
		Assert.False(a);
	}
}
