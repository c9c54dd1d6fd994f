/*
 * Drives the game-over screen and the windows reached from it through the live scenes. Each test
 * edits PlayScene.s_playerData, saves it and boots or reloads the play scene, then fires UI
 * messages with Game.Send and checks gold, texts and Device side effects such as achievements,
 * alarms, shares and opened URLs. Reload replaces the in-memory player data with a fresh object
 * and loads it from the save, so assertions made after it prove that a value was persisted and not
 * merely held in memory. Now gives the clock that saved timestamps are compared with, allowing 5
 * seconds of slack.
 */
using System;
using System.IO;
using System.Linq;
using Android;
using UnityEngine;
using Xunit;

public class GameoverTests : GameTest
{
	static PlayScene.playerData D { get { return PlayScene.s_playerData; } }
	static string L(string cid) { return Localizing.instance.GetText(cid); }
	/// <summary>
	/// Seconds from 1970-01-01 09:00, parsed as local time, to the local now; Convert.ToInt32
	/// rounds the fractional seconds.
	/// </summary>
	static int Now { get { return Convert.ToInt32((DateTime.Now - DateTime.Parse("1970-01-01 09:00:00")).TotalSeconds); } }
	static bool On(string name) { return Scenes.Windows[name].activeSelf; }

	/// <summary>
	/// Saving first makes the boot or reload read the test's edits; the again path only reloads the
	/// play scene for two frames instead of booting, and Boot(false) keeps the save.
	/// </summary>
	static Gameover Play(bool again = false)
	{
		PlayScene.SaveData();
		if (!again) Game.Boot(false);
		else
		{
			Application.LoadLevel("play");
			Frames(2);
		}
		return Scenes.Gameover;
	}

	static void Show(int score, int old = 1000, bool trial = false)
	{
		// An 8×8 texture stands for the snapshot; old is the score the new one is compared with,
		// and trial selects the trial ending.
		Scenes.Gameover.Show(score, old, trial, new Texture2D(8, 8));
		Frames(1);
	}

	static Gameover Over(int score = 0, int old = 1000)
	{
		var g = Play();
		Show(score, old);
		return g;
	}

	/// <summary>
	/// Console output is restored in finally even if the action throws, so one failing Send cannot
	/// swallow later output; used to read OpenURL and leaderboard lines.
	/// </summary>
	static string Out(Action a)
	{
		var w = new StringWriter();
		var o = Console.Out;
		Console.SetOut(w);
		try { a(); } finally { Console.SetOut(o); }
		return w.ToString();
	}

	static void Reload()
	{
		PlayScene.s_playerData = new PlayScene.playerData();
		PlayScene.LoadData();
	}

	[Fact]
	public void DeathShowsTheGameOverWithTheScoreSubmittedAndAddedUp()
	{
		var g = Play();
		Device.SignedIn = true;
		// With 1000 already accumulated, the 120 scored is added to give the 1120 checked after
		// Reload.
		PlayScene.s_cumulative_score.i = 1000;
		Scenes.Player.score = 120;
		Scenes.Player.SendMessage("Die", true);
		Assert.True(Game.RunUntil(() => g.gameObject.activeSelf, 5));
		// 120 passes the 100 achievement only, and the leaderboard receives the same 120.
		Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_HIGHSCORE_100" }, Device.Achievements);
		Assert.Equal(120, Device.BestScores["YOUR_LEADERBOARD_ID"]);
		Assert.Equal(L("newRecord"), g.highScore.titleText.text);
		Assert.Equal("120", g.highScore.scoreText.text);
		// The snapshot taken at death is 64 wide.
		Assert.Equal(64, g.sharetexture.width);
		Reload();
		Assert.Equal(1120, PlayScene.s_cumulative_score.i);
	}

	[Fact]
	public void FreeGiftPaysTellsTheNextTimeAndRegistersTheAlarm()
	{
		var g = Over();
		Assert.True(g.freeGiftBtn.activeSelf);
		Game.Send("gameover", "freeGift");
		Game.Send("present", "play");
		// The first free gift pays 120 and shows a wait of 0:03 before the next one.
		Assert.Equal(120, D.gold.i);
		Assert.Equal("0:03", g.present.time.text);
		Assert.Equal("120", g.present.add.text);
		// Accepting the dialog registers one alarm, written as title, message and delay joined by
		// |.
		Game.Dialog(true);
		Assert.Equal(new[] { L("title_full") + "|" + L("alramMessage") + "|180000" }, Device.Alarms);
		Reload();
		Assert.Equal(1, D.freegiftCount.i);
		// The gift count and its timestamp are both saved.
		Assert.InRange(D.freegift_TimeStamp.i, Now - 5, Now);
	}

	[Fact]
	public void SaveCoinWatchesTheAdAndPays35()
	{
		var g = Play();
		// A count of 1 set before Show is used to reach the screen with the save-coin button
		// available.
		D.freegiftCount.i = 1;
		Show(0);
		Assert.True(g.saveCoinBtn.activeSelf);
		Game.Send("gameover", "saveCoin");
		Frames(1);
		// The ad reward is 35, shown as +35 and in the tip text, and the button hides so it cannot
		// be used twice.
		Assert.Equal(35, D.gold.i);
		Assert.Equal("+35", g.gainGold.goldText.text);
		Assert.Equal(string.Format(L("earnAfter"), 35), g.tipState.org.text);
		Assert.False(g.saveCoinBtn.activeSelf);
		Reload();
		Assert.InRange(D.save_TimeStamp.i, Now - 5, Now);
	}

	[Fact]
	public void ReviewAndLikeOpenTheirPagesAndAreSaved()
	{
		Over();
		string review = Out(() => Game.Send("gameover", "reviewGame"));
		string like = Out(() => Game.Send("gameover", "likeGame"));
		Assert.Contains("OpenURL: market://details?id=", review);
		Assert.Contains("OpenURL: https://www.facebook.com/", like);
		// s_isLike is reset before Reload, so seeing 1 afterwards proves the like was saved.
		PlayScene.s_isLike = 0;
		Reload();
		Assert.Equal(1, D.isReviwe.i);
		Assert.Equal(1, PlayScene.s_isLike);
	}

	[Fact]
	public void ShareSendsTheMessageAndPictureAndPlatformSharesPay20OnSuccess()
	{
		var g = Play();
		D.max_score.i = 77;
		Show(42);
		Game.Send("gameover", "Share");
		Assert.True(On("shareImage"));
		Game.Wait(0.5f);
		// The message is formatted with the score 42 and the best score 77, and the picture is
		// written to share.png under Host.DataPath.
		string msg = string.Format(L("shareMessage"), 42, 77), png = Path.Combine(Host.DataPath, "share.png");
		// One share entry: subject, then text plus link, then the picture as a file URL.
		Assert.Equal(new[] { msg + "|" + msg + "\nhttps://share.example/JumpSky|file://" + png }, Device.Shares);
		Assert.True(File.Exists(png));
		foreach (var (method, answer) in new[] { ("ShareFacebook", "onFacebookShare"), ("ShareTweeter", "onTweetShare") })
		{
			int gold = D.gold.i;
			Game.Open("platformShare");
			Game.Send("platformShare", method);
			Frames(1);
			// Gold rises by 20 as soon as the platform share is sent.
			Assert.Equal(gold + 20, D.gold.i);
			Assert.EndsWith("|https://share.example/JumpSky|file://" + png, Device.Shares.Last());
			// The success answer, sent in as the native plugin would send it, adds no more gold
			// but shows +20, closes the window and shows the reward panel.
			UnityPlayer.UnitySendMessage("BelraTroManagerInstance", answer, "0");
			Frames(1);
			Assert.Equal(gold + 20, D.gold.i);
			Assert.Equal("+20", g.gainGold.goldText.text);
			Assert.False(On("platformShare"));
			Assert.True(g.resultReward.activeSelf);
		}
		Reload();
		// Two platform shares at 20 each give the 40 saved.
		Assert.Equal(40, D.gold.i);
	}

	[Fact]
	public void CharGainDrawsALottoCharacterOwnsAndSelectsIt()
	{
		var g = Play();
		Device.SignedIn = true;
		// 100 gold is exactly one draw; after it gold is 0.
		D.gold.i = 100;
		Show(0);
		Assert.True(g.charGainBtn.activeSelf);
		Game.Send("gameover", "charGain");
		Frames(1);
		Assert.True(Scenes.CharWindow.buy_btn.activeSelf);
		Game.Send("characterbox", "GetSkin");
		Frames(1);
		Assert.False(Scenes.CharWindow.buy_btn.activeSelf);
		int a = D.skinIndex.i;
		// The draw gives one of characters 1 to 3; it is then owned next to the base 0 and
		// selected with skinType 2.
		Assert.Contains(a, new[] { 1, 2, 3 });
		Assert.Equal(L(Scenes.Chars[a]), Scenes.CharWindow.cha_name.text);
		Assert.Contains("YOUR_ACHIEVEMENT_ID_OTHER_CHARACTER", Device.Achievements);
		Reload();
		Assert.Equal(new[] { 0, a }, D.GetHaveCharList().Select(c => c.i));
		Assert.Equal(2, D.skinType.i);
		Assert.Equal(0, D.gold.i);
	}

	[Fact]
	public void DrawsPastTenOwnedStartTheNextPlayWithTheBoostAndReachTheTenMilestone()
	{
		Play();
		D.gold.i = 100000;
		Show(0);
		Game.Send("gameover", "charGain");
		Frames(1);
		// Draws repeat until more than ten are owned, capped at 200 tries; 11 means the base plus
		// ten drawn characters.
		for (int i = 0; i < 200 && D.GetHaveCharList().Count <= 10; i++) Game.Send("characterbox", "GetSkin");
		Assert.Equal(11, D.GetHaveCharList().Count);
		Game.Escape();
		Assert.True(Game.RunUntil(() => Scenes.Current == "play" && Game.InPlay, 5));
		// With ten characters drawn, the next play starts with the rainbow on tile 0,0, and the
		// first collection milestone is unlocked.
		Assert.True(Scenes.Map.tileList["0,0"].rainbow.activeSelf);
		Game.Open("collection");
		Assert.False(Scenes.Windows["collection"].GetComponent<Collection>().m_slotList[1].m_lock.gameObject.activeSelf);
	}

	[Fact]
	public void RecommendAfterATrialOffersTheTriedCharacterAndAnUnpaidBuyChangesNothing()
	{
		var g = Play();
		// Trial index 5 is the bee, so the recommend window offers it in place of the reward
		// panel.
		PlayScene.s_trialIdx.i = 5;
		Show(0, 1000, true);
		Assert.True(On("recommend"));
		Assert.False(g.resultReward.activeSelf);
		Assert.Equal(L("bee"), g.resultRecommend.cha_name.text);
		Assert.Equal("$0.99", g.resultRecommend.buyButton.tm.text);
		Game.Send("buyButton", "Buy");
		Frames(1);
		// Without Device.Pay the buy adds no character and leaves the skin type at 0.
		Assert.Single(D.GetHaveCharList());
		Assert.Equal(0, D.skinType.i);
	}

	[Fact]
	public void TrialButtonPlaysANotOwnedCharacterOnceThenRecommendsIt()
	{
		Over();
		Game.Open("resultTrial");
		var before = Scenes.Player;
		Game.Send("gameover", "goTrial");
		Assert.True(Game.RunUntil(() => Scenes.Player != before && Game.InPlay, 10));
		int idx = PlayScene.s_trialIdx.i;
		string name = Scenes.Player.m_skin.GetCharName();
		Assert.False(D.ContainHaveChar(idx));
		Assert.Equal(Scenes.Chars[idx], name);
		// The trial flag is consumed once play starts, and the trial time is saved.
		Assert.Equal(0, PlayScene.s_trial.i);
		Assert.InRange(D.trial_TimeStamp.i, Now - 5, Now);
		Scenes.Player.SendMessage("Die", true);
		Assert.True(Game.RunUntil(() => On("recommend"), 5));
		Assert.Equal(L(name), Scenes.Gameover.resultRecommend.cha_name.text);
		Assert.Equal("$0.99", Scenes.Gameover.resultRecommend.buyButton.tm.text);
		before = Scenes.Player;
		Game.Send("gameover", "goGame");
		Assert.True(Game.RunUntil(() => Scenes.Player != before && Game.InPlay, 10));
		// After the trial, the next game goes back to the base character.
		Assert.Equal("base", Scenes.Player.m_skin.GetCharName());
	}

	[Fact]
	public void TitleMarksShowAnUnclaimedRewardAndAnUnseenMilestone()
	{
		Play();
		var t = Scenes.Player.title;
		Frames(1);
		Assert.False(t.achiveNew.activeSelf || t.collectionNew.activeSelf);
		Game.Open("achive");
		Game.Send("achive", "likeGame");
		// Liking makes achievement slot 0 claimable, which raises the mark until it is claimed.
		Assert.True(t.achiveNew.activeSelf);
		Game.Send("achiveSlot0", "clickReward");
		Assert.False(t.achiveNew.activeSelf);
		// Adding 1 to 4 gives five owned characters, the first collection milestone.
		for (int i = 1; i < 5; i++) D.AddHaveCharList(i);
		Frames(1);
		Assert.True(t.collectionNew.activeSelf);
		Game.Open("collection");
		Assert.False(t.collectionNew.activeSelf);
	}

	[Fact]
	public void LeaderboardSignsInFirstThenShows()
	{
		Over();
		// The first press only signs in; the leaderboard opens on the second.
		Game.Send("gameover", "showRank");
		Assert.True(Device.SignedIn);
		Assert.Contains("leaderboard YOUR_LEADERBOARD_ID", Out(() => Game.Send("gameover", "showRank")));
	}

	[Fact]
	public void OptionsToggleSoundAndAlarmShowStaffAndChangeTheLanguage()
	{
		Play();
		// A pending alarm is seeded so that turning alarms off can be seen clearing it.
		Device.Alarms.Add("gift");
		Game.Open("option");
		Game.Send("option", "clickSound");
		Game.Send("option", "clickAlram");
		Assert.Equal(0f, AudioListener.volume);
		Assert.False(Device.AlarmOn);
		Assert.Empty(Device.Alarms);
		Reload();
		// Turning sound and alarm off saves both as 1.
		Assert.Equal(new[] { 1, 1 }, new[] { D.sound.i, D.alram.i });
		Game.Send("option", "clickSound");
		Assert.Equal(1f, AudioListener.volume);
		Game.Send("option", "clickStaff");
		Assert.Contains("OpenURL: mailto:", Out(() => Game.Send("staff", "clickContect")));
		Game.Send("option", "clickLanguage");
		Assert.Equal(Localizing.instance.LocalTypeText[4], GameObject.Find("lang4").GetComponent<tk2dTextMesh>().text);
		Game.Send("lang4", "onClick");
		// Picking language 4 switches texts at once and then reloads through the loading scene;
		// the choice is saved.
		Assert.Equal("キャンセル", L("cancel"));
		Assert.True(Game.RunUntil(() => Scenes.Current == "loading", 2));
		Reload();
		Assert.Equal(4, D.language.i);
	}

	[Fact]
	public void PromotionCodePays100OncePerCodeAndClearResetsTheSave()
	{
		using (var server = GameServer.Server.Start(0, "GIFT"))
		{
			Over();
			Game.Send("gameover", "freeGift");
			Game.Send("present", "play");
			// Declining the alarm dialog leaves no alarm, as checked below.
			Game.Dialog(false);
			Network.instance.SetGameServerURL(server.Url);
			Game.Open("option");
			Game.Send("option", "clickPromotionCode");
			Game.Promo("GIFT");
			// The free gift's 120 plus 100 from the code gives 220.
			Assert.Equal(220, D.gold.i);
			Assert.Equal("systemMessage", Device.OpenDialog);
			Game.Dialog(true);
			Assert.Empty(Device.Alarms);
			foreach (string code in new[] { "GIFT", "WRONG" })
			{
				Game.Send("option", "clickPromotionCode");
				Device.Promo(code);
				// Each attempt is given 0.3 of real time for the server's answer; a reused code
				// and a wrong one both pay nothing and open no dialog.
				Game.RunReal(() => false, 0.3f);
			}
			Assert.Equal(220, D.gold.i);
			Assert.Null(Device.OpenDialog);
			Game.Send("option", "clickRestoreProduct");
			Game.Send("option", "clickPromotionCode");
			// The code clear resets gold, and Reload shows the save was reset too.
			Game.Promo("clear");
			Assert.Equal(0, D.gold.i);
			Reload();
			Assert.Equal(0, D.gold.i);
		}
	}

	[Fact]
	public void AchievementRewardPays60()
	{
		Play();
		// A best score of 300 makes slot 1 claimable; it pays 60 and its button hides.
		D.max_score.i = 300;
		Game.Open("achive");
		Game.Send("achiveSlot1", "clickReward");
		Assert.Equal(60, D.gold.i);
		Assert.False(GameObject.Find("achiveSlot1").GetComponent<Achive_Slot>().m_button.activeSelf);
	}

	[Fact]
	public void AchievementThresholdsLikeAndTheOnceOnlyReward()
	{
		D.max_score.i = 1099;
		PlayScene.s_cumulative_score.i = 4999;
		Play();
		var a = Scenes.Windows["achive"].GetComponent<Achive>();
		Assert.True(a.IsNew());
		Func<string> done = () => string.Concat(a.m_slotList.Select(s => s.m_button.activeSelf ? "1" : "0"));
		// One digit per slot, 1 where a reward can be claimed; slot 3 stays closed because 1099 is
		// one short of 1100.
		Assert.Equal("011001000", done());
		Assert.Equal("1099/1100", a.m_slotList[3].m_count.org.text);
		Game.Open("achive");
		Assert.Contains("OpenURL: https://www.facebook.com/", Out(() => Game.Send("achive", "likeGame")));
		Assert.False(a.likeObj.activeSelf);
		foreach (int i in new[] { 0, 1, 2 }) Game.Send("achiveSlot" + i, "clickReward");
		// Slots 0 to 2, the first opened by the like, pay 60 each for 180.
		Assert.Equal(180, D.gold.i);
		Play(true);
		Game.Open("achive");
		a = Scenes.Windows["achive"].GetComponent<Achive>();
		// After the reload the claimed slots stay closed, and only slot 5 is still open; claiming
		// it clears the new mark and brings gold to 240.
		Assert.Equal("000001000", done());
		Game.Send("achiveSlot5", "clickReward");
		Assert.False(a.IsNew());
		Assert.Equal(240, D.gold.i);
	}

	[Fact]
	public void CollectionShowsReachedMilestonesAndIsNewUntilOpened()
	{
		Play();
		for (int i = 1; i < 5; i++) D.AddHaveCharList(i);
		var c = Scenes.Windows["collection"].GetComponent<Collection>();
		Assert.True(c.IsNew());
		Game.Open("collection");
		// Five owned unlocks slot 0 only; opening the window clears the mark and stores milestone
		// index 1.
		Assert.Equal("5", c.m_count.text);
		Assert.Equal("01", string.Concat(c.m_slotList.Take(2).Select(s => s.m_lock.gameObject.activeSelf ? "1" : "0")));
		Assert.False(c.IsNew());
		Assert.Equal(1, PlayerPrefs.GetInt("showUnlockCollectIdx"));
	}

	[Fact]
	public void CollectionMilestonesStepByFiveAndStopAt40()
	{
		Play();
		var c = Scenes.Windows["collection"].GetComponent<Collection>();
		for (int i = 1; i < 4; i++) D.AddHaveCharList(i);
		// Four owned is below the first milestone of five, so nothing is new.
		Assert.False(c.IsNew());
		for (int i = 4; i < 45; i++) D.AddHaveCharList(i);
		Assert.True(c.IsNew());
		Game.Open("collection");
		Assert.DoesNotContain(c.m_slotList, s => s.m_lock.gameObject.activeSelf);
		// 45 owned passes every milestone up to 40, eight steps of five, so all slots unlock and
		// the index is 8.
		Assert.Equal(8, PlayScene.showUnlockCollectIdx);
		D.AddHaveCharList(45);
		// A 46th character reaches no further milestone, so the mark stays off.
		Assert.False(c.IsNew());
	}

	[Fact]
	public void PickerSelectsTheSavedCharacterAndABoughtProductBecomesOwned()
	{
		D.AddHaveCharList(3);
		D.AddHaveCharList(5);
		D.skinType.i = 2;
		D.skinIndex.i = 5;
		Device.Pay("item_bat");
		Play();
		Game.Open("selectChar");
		var s = Scenes.SkinList;
		Assert.Equal(5, PlayScene.GetSelectChar().idx);
		// The paid item_bat becomes character 4, appended after the saved 3 and 5.
		Assert.Equal(new[] { 0, 3, 5, 4 }, D.GetHaveCharList().Select(c => c.i));
		s.goSelectFromIdx(4);
		Frames(1);
		Assert.Equal(4, s.GetSelectChar().idx);
		// An owned product is no longer offered, while the unowned item_axe is still offered as
		// character 2.
		Assert.Null(s.GetProduct("item_bat"));
		Assert.Equal(2, s.GetProduct("item_axe").idx);
		Reload();
		Assert.Equal(4, D.GetHaveCharList().Count);
	}

	[Fact]
	public void PresentPaysByTheGiftCountAndWaitsLongerEachTime()
	{
		var g = Over();
		// Alarms are off, so no alarm dialog opens after a gift.
		D.alram.i = 1;
		// For each of seven gifts in turn, the allowed payouts and the wait shown afterwards.
		var pay = new[] { new[] { 120 }, new[] { 90, 100 }, new[] { 80, 90 }, new[] { 70, 80 }, new[] { 70, 80 }, new[] { 50, 60, 70 }, new[] { 50, 60, 70 } };
		var wait = new[] { "0:03", "0:06", "0:30", "1:00", "3:00", "5:00", "5:00" };
		for (int n = 0; n < pay.Length; n++)
		{
			int gold = D.gold.i;
			g.present.Show();
			Game.Send("present", "play");
			Assert.Contains(D.gold.i - gold, pay[n]);
			Assert.Equal(wait[n], g.present.time.text);
			// A second play on the same present closes it.
			Game.Send("present", "play");
			Assert.False(On("present"));
		}
		Assert.Null(Device.OpenDialog);
		Assert.Equal(7, D.freegiftCount.i);
	}

	[Fact]
	public void RecordWindowsAndScoreAchievementsFollowTheScore()
	{
		var g = Play();
		Device.SignedIn = true;
		D.gold.i = 100;
		// Score and compared score pairs with the record title expected; an empty title means the
		// reward panel shows instead of the record window.
		foreach (var (score, old, title) in new[] { (30, 0, ""), (31, 36, ""), (31, 35, "greateRecord"), (99, 98, "newRecord"), (100, 1000, ""), (500, 1000, "") })
		{
			g.highScore.gameObject.SetActive(false);
			g.resultReward.SetActive(false);
			Show(score, old);
			Assert.Equal(title != "", g.highScore.gameObject.activeSelf);
			Assert.Equal(title == "", g.resultReward.activeSelf);
			if (title != "") Assert.Equal(L(title), g.highScore.titleText.text);
			// Score achievements: none below 100, one from 100 and a second from 500.
			Assert.Equal(score < 100 ? 0 : score < 500 ? 1 : 2, Device.Achievements.Count);
		}
		// Every Show adds its score: 30+31+31+99+100+500 = 791.
		Assert.Equal(791, PlayScene.s_cumulative_score.i);
	}

	[Fact]
	public void FreeGiftAndSaveCoinTimers()
	{
		var g = Play();
		D.freegiftCount.i = 1;
		// With one gift taken 30 seconds ago the gift is still waiting, and the remaining time is
		// shown with the values 0 and 3.
		D.freegift_TimeStamp.i = Now - 30;
		D.save_TimeStamp.i = Now - 100;
		Show(0);
		Assert.False(g.freeGiftBtn.activeSelf);
		Assert.Equal(string.Format(L("presentRemain"), 0, 3), g.freeGiftState.org.text);
		// A save coin taken 100 seconds ago is still blocked; at 125 seconds it is available
		// again.
		Assert.False(g.saveCoinBtn.activeSelf);
		D.freegiftCount.i = 4;
		D.freegift_TimeStamp.i = Now;
		g.freeGiftState.gameObject.SetActive(false);
		Show(0);
		// Right after a fourth gift the state text may be hidden or show the values 1 and 1.
		Assert.True(!g.freeGiftState.gameObject.activeSelf || g.freeGiftState.org.text == string.Format(L("presentRemain"), 1, 1));
		// 3601 seconds after the fourth gift, the gift is available again.
		D.freegift_TimeStamp.i = Now - 3601;
		D.save_TimeStamp.i = Now - 125;
		Show(0);
		Assert.True(g.freeGiftBtn.activeSelf);
		Assert.False(g.freeGiftState.gameObject.activeSelf);
		Assert.True(g.saveCoinBtn.activeSelf);
	}

	[Fact]
	public void BackKeyWalksBackThroughTheOpenWindows()
	{
		// Score 40 against 0 opens the record window, and two more windows are stacked on top of
		// it.
		var g = Over(40, 0);
		g.gainGold.Show(35);
		g.present.Show();
		foreach (string w in new[] { "gainCoin", "highScore", "present", "recommend" })
		{
			if (w == "recommend") g.resultRecommend.gameObject.SetActive(true);
			Assert.True(On(w));
			Game.Escape();
			Assert.False(On(w));
			// The reward panel only comes back once the windows above the record window are
			// closed.
			Assert.Equal(w != "gainCoin", g.resultReward.activeSelf);
		}
		// With no window left open, back leaves through the loading scene.
		Game.Escape();
		Assert.True(Game.RunUntil(() => Scenes.Current == "loading", 2));
	}

	[Fact]
	public void PickerSlotsRunRandomCustomOwnedLocked()
	{
		D.custumChar.Add(new PlayScene.CustumData(1, "a.png"));
		D.custumChar.Add(new PlayScene.CustumData(2, "b.png"));
		D.AddHaveCharList(6);
		Play();
		Game.Open("selectChar");
		var s = Scenes.SkinList;
		// With two custom slots the picker starts on the random slot at -3, which selects no
		// character.
		Assert.Equal(-3, s.select);
		Assert.Null(PlayScene.GetSelectChar());
		Assert.Equal(-3 * s.distance, s.charRandom.localPosition.x, 4);
		s.goSelect(3);
		Frames(5);
		Assert.Equal(3, s.select);
		// Slot 3 holds character 2.
		Assert.Equal(2, s.GetSelectChar().idx);
		s.goSelectFromIdx(4);
		Frames(5);
		// goSelectFromIdx(4) leaves the picker at slot 3, while owned character 6 is selected by
		// index.
		Assert.Equal(3, s.select);
		Assert.Equal(-3 * s.distance, s.transform.localPosition.x, 3);
		s.goSelectFromIdx(6);
		Assert.Equal(6, s.GetSelectChar().idx);
		D.skinType.i = 1;
		Play(true);
		Game.Open("selectChar");
		// A saved skinType of 1 opens on -2, the first custom slot.
		Assert.Equal(-2, Scenes.SkinList.select);
		Assert.Null(PlayScene.GetSelectChar());
	}

	[Fact]
	public void CharacterWindowBacksOpensTheCollectionBuysAndSelectsForTheNextPlay()
	{
		D.AddHaveCharList(3);
		Play();
		var s = Scenes.SkinList;
		Game.Open("selectChar");
		Game.Send("selectChar", "clickCollection");
		// The collection replaces the picker, and back restores the picker and closes the
		// collection.
		Assert.False(s.gameObject.activeSelf);
		Game.Escape();
		Assert.True(On("selectChar") && s.gameObject.activeSelf && !On("collection"));
		s.goSelect(2);
		Game.Send("selectChar", "clickSelect");
		Assert.Equal("$0.99", s.selectWindow.buyButton.tm.text);
		// Selecting an unowned character only shows its price and leaves the skin type unchanged.
		Assert.Equal(0, D.skinType.i);
		Device.Pay("item_axe");
		s.goSelect(3);
		Game.Send("selectChar", "clickSelect");
		Frames(2);
		// Once paid, the select records character 2 with skinType 2.
		Assert.Equal(new[] { 2, 2 }, new[] { D.skinType.i, D.skinIndex.i });
		s.goSelectFromIdx(3);
		Game.Send("selectChar", "clickSelect");
		Assert.True(Game.RunUntil(() => Scenes.Current == "loading", 2) && Game.RunUntil(() => Game.InPlay, 5));
		// Selecting the owned character 3 starts a new play showing its name.
		Assert.Equal(L("basketball"), Scenes.Player.name_down.text);
		Game.Open("selectChar");
		Game.Escape();
		Assert.True(Scenes.Player.title.IsAblePlay());
	}

	[Fact]
	public void BoughtCustomSlotTakesAnOwnedCharacterAndTheGallerysPicture()
	{
		Device.Pay("custum_unlock_slot_1");
		Device.Pay("custum_unlock_slot_2");
		Device.GalleryFile = Path.Combine(Host.DataPath, "pic.png");
		File.WriteAllBytes(Device.GalleryFile, new Texture2D(4, 4).EncodeToPNG());
		Play();
		Game.Open("selectChar");
		// The extra argument is the custom slot number; choosing one hides the random slot.
		Game.Send("selectChar", "clickCustum", "1");
		Assert.False(Scenes.SkinList.charRandom.gameObject.activeSelf);
		Game.Send("selectChar", "clickSelect");
		Frames(1);
		Assert.Equal(-1, Scenes.SkinList.select);
		// The first select copies the gallery picture to custum1.png and moves to slot -1; the
		// second select confirms it.
		Assert.True(File.Exists(Path.Combine(Host.DataPath, "custum1.png")));
		Game.Send("selectChar", "clickSelect");
		Reload();
		// Saved as skin type 1 on custom slot 0, and that custom entry takes character 0.
		Assert.Equal(new[] { 1, 0, 0 }, new[] { D.skinType.i, D.skinIndex.i, D.custumChar[0].idx.i });
		Play(true);
		// The new play uses the 4-wide picture; an 8-wide file is then written for slot 2.
		Assert.Equal(4, Scenes.Player.m_skin.custumSprite.texture.width);
		File.WriteAllBytes(Device.GalleryFile, new Texture2D(8, 8).EncodeToPNG());
		Game.Open("selectChar");
		Game.Send("selectChar", "clickCustum", "2");
		Game.Send("selectChar", "clickSelect");
		Frames(1);
		Game.Send("selectChar", "clickSelect");
		Reload();
		Play(true);
		Assert.Equal(new[] { 1, 1 }, new[] { D.skinType.i, D.skinIndex.i });
		Assert.True(Scenes.Player.m_skin.custumSprite.gameObject.activeSelf);
		Assert.Equal(8, Scenes.Player.m_skin.custumSprite.texture.width);
	}
}
