/*
 * Drives the result window shown after a run. Show records the score, submits it and unlocks score
 * achievements, swaps in the run's screenshot, then picks which panel to open: record popup, trial
 * offer, character recommendation or plain reward. It saves before returning. CheckReward, called
 * from Show, sets which side buttons are live from timestamps in PlayScene.s_playerData and random
 * rolls, and leaves a one-shot flag that Update turns into a hint. Update also polls gold every
 * frame and routes Escape to whichever popup is on top, and every button handler that changes
 * player data persists it through PlayScene.SaveData.
 */
using UnityEngine;
using System;
using System.IO;

public class Gameover : MonoBehaviour
{
    public GameObject resultReward;
    public GameObject resultPicture;
    public GameObject resultTrial;
    public Recommend resultRecommend;
    public Present present;
    public highScore highScore;
    public GameObject saveCoinBtn;
    public ResultStateText tipState;
    public GameObject reviewBtn;
    public GameObject likeBtn;
    public GameObject freeGiftBtn;
    public ResultStateText freeGiftState;
    public GameObject charGainBtn;
    public ResultStateText charGainState;
    public tk2dTextMeshPack charGain_moreGoldText;

    /// <summary>
    /// One-shot flag. CheckReward sets it on a 1-in-3 roll, and Update shows the hint once and then
    /// clears it, but only while gold is under 100.
    /// </summary>
    private bool isShowCharGainMoreGold;
    public GameObject shareBtn;
    public gainCoin gainGold;
    public shareImage shareImage;
    public tk2dSpriteFromTexture picture;

    /// <summary>
    /// Score from the last Show call; the share message formats it next to the stored max score.
    /// </summary>
    public int scoreNow = 0;
    /// <summary>
    /// Screenshot owned by this window. Show destroys the previous one before taking the new one,
    /// and PlatformShare encodes it to PNG for sharing.
    /// </summary>
    public Texture2D sharetexture;

    public PlayScene playScene;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame so the character button follows gold as soon as it changes, for
        // example after an ad reward.
        if (PlayScene.s_playerData.gold.i >= 100)
        {
            isShowCharGainMoreGold = false;
            charGainState.gameObject.SetActive(false);
            charGainBtn.SetActive(true);
        }
        else
        {
            charGainBtn.SetActive(false);
            // Shows the shortfall to 100 gold; 70 gold displays 30.
            charGain_moreGoldText.text = "" + (100 - PlayScene.s_playerData.gold.i);
            if (isShowCharGainMoreGold == true)
            {
                charGainState.Show(GameSingleton<Localizing>.instance.GetText("CollectMore"));
                isShowCharGainMoreGold = false;
            }
        }

        // Escape closes the topmost layer first, in this order; with nothing open it leaves the
        // result screen by reloading.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (gainGold.gameObject.activeSelf)
            {
                gainGold.gameObject.SetActive(false);
            }
            else if (highScore.gameObject.activeSelf)
            {
                highScore.back();
            }
            else if (present.gameObject.activeSelf)
            {
                present.gameObject.SetActive(false);
            }
            else if(resultTrial.gameObject.activeSelf || resultRecommend.gameObject.activeSelf)
            {
                ShowReward();
            }
            else
            {
                goGame();
            }
        }
    }

    public void ShowReward()
    {
        resultTrial.SetActive(false);
        resultRecommend.gameObject.SetActive(false);

        resultReward.SetActive(true);
    }

    void ShowRewardOrShare(bool bTrial)
    {
        if (bTrial)
        {
            resultRecommend.Setting(PlayScene.s_trialIdx.i);

            ShowRecommend();
        }
        else
        {
            // Range with ints excludes the top, so this is 0 to 9. The offer branch runs on 2 of
            // 10 rolls, and only for players past their first gift who have under 100 gold.
            int random = UnityEngine.Random.Range(0, 10);
            if (random < 2 && PlayScene.s_playerData.freegiftCount.i > 1 && PlayScene.s_playerData.gold.i < 100)
            {
                int haveCount = PlayScene.s_playerData.haveChar.Count;
                TimeSpan timeSpan = DateTime.Now - DateTime.Parse("1970-01-01 09:00:00");			//1970년 이후 몇초가 지났는지 계산
                int totalSeconds = Convert.ToInt32(timeSpan.TotalSeconds);
                // A trial is offered only once 10 minutes have passed since goTrial stamped the
                // last one.
                int trialTimeStamp = PlayScene.s_playerData.trial_TimeStamp.i + 10 * 60;//10분
                int chance = UnityEngine.Random.Range(0, 10);
                // Example: 12 characters owned, last trial 15 minutes ago and chance 5 gives a
                // trial. With chance 2 the recommend branch runs instead, because 2 > 1 and 12 <
                // 40.
                if (trialTimeStamp < totalSeconds && haveCount < 20 && chance > 3)
                {
                    ShowTrial();
                }
                else if (haveCount < 40 && chance > 1)
                {
                    resultRecommend.RandomSetting();
                    ShowRecommend();
                }
                else
                {
                    // Fallback when neither offer applies: the plain reward panel with the picture
                    // panel hidden.
                    resultReward.SetActive(true);
                    resultPicture.SetActive(false);
                }
            }
            else
            {
                resultReward.SetActive(true);
                resultPicture.SetActive(false);
            }
        }
    }

    void ShowTrial()
    {
        resultTrial.SetActive(true);
        resultReward.SetActive(false);
    }

    void ShowRecommend()
    {
        resultRecommend.gameObject.SetActive(true);
        resultReward.SetActive(false);
    }

    public void Show(int score, int maxscore_old, bool bTrial, Texture2D texture)
    {
        scoreNow = score;

        // Both thresholds are checked separately, so a score of 600 unlocks both.
        if (score >= 100)
        {
            GameSingleton<BelraTroManager>.instance.AchievementUnlockFromIdx(BelraTroManager.Achievement.highscore_100_over);
        }
        if (score >= 500)
        {
            GameSingleton<BelraTroManager>.instance.AchievementUnlockFromIdx(BelraTroManager.Achievement.highscore_500_over);
        }
        GameSingleton<BelraTroManager>.instance.submitScore(score);


        gameObject.SetActive(true);
        // Runs before the panel choice so the reward buttons are set whichever panel ends up
        // shown.
        CheckReward();

        if (sharetexture != null)
        {
            // Textures are not freed by the garbage collector, so the previous screenshot is
            // destroyed before the reference is replaced.
            Destroy(sharetexture);
        }
        sharetexture = texture;
        shareImage.Setting(sharetexture);
        picture.texture = texture;
        picture.spriteCollectionSize.pixelsPerMeter = 80;
        picture.ForceBuild();

        // Scores of 30 or less never show the record popup. Above that, beating maxscore_old shows
        // newRecord. Landing within 5 below it shows greateRecord; against an old best of 50, that
        // means 46 to 50. Either popup hides the reward panel.
        if (score > 30)
        {
            if (score > maxscore_old)
            {
                SoundManager.PlaySound("highSocre");
                highScore.Show(GameSingleton<Localizing>.instance.GetText("newRecord"), score);
                resultReward.SetActive(false);
            }
            else if (score > maxscore_old - 5)
            {
                highScore.Show(GameSingleton<Localizing>.instance.GetText("greateRecord"), score);
                resultReward.SetActive(false);
            }
            else
            {
                ShowRewardOrShare(bTrial);
            }
        }
        else
        {
            ShowRewardOrShare(bTrial);
        }

        // Saved last so the cumulative total and any flags set above persist together.
        PlayScene.s_cumulative_score.i += score;
        	
        PlayScene.SaveData();
    }

    void CheckReward()
    {
        // Seconds since the same reference time used by every stored timestamp, so the comparisons
        // below line up.
        TimeSpan timeSpan = DateTime.Now - DateTime.Parse("1970-01-01 09:00:00");			//1970년 이후 몇초가 지났는지 계산
        int totalSeconds = Convert.ToInt32(timeSpan.TotalSeconds);
        // A player who has never claimed a gift gets the gift button at once and skips every other
        // check below, including the hint roll.
        if (PlayScene.s_playerData.freegiftCount.i == 0)
        {
            saveCoinBtn.SetActive(false);

            freeGiftBtn.SetActive(true);
        }
        else
        {
            // The cooldown length depends on how many gifts were claimed, through
            // Present.GetFreegiftTime.
            int freegiftTimeStamp = PlayScene.s_playerData.freegift_TimeStamp.i + present.GetFreegiftTime();
            if (freegiftTimeStamp < totalSeconds)
            {
                freeGiftBtn.SetActive(true);
                freeGiftState.gameObject.SetActive(false);
            }
            else
            {
                freeGiftBtn.SetActive(false);
                int chance = UnityEngine.Random.Range(0, 3);
                // The countdown text appears on a 1-in-3 roll, or always while fewer than 2 gifts
                // have been claimed.
                if (chance == 0 || PlayScene.s_playerData.freegiftCount.i < 2)
                {
                    // The extra 60 seconds rounds the shown minutes up. 3700 seconds left becomes
                    // 3760, which is 62 minutes, shown as 1 hour 2 minutes.
                    int remainTime = freegiftTimeStamp - totalSeconds + 60;
                    int remainTimeMin = remainTime / 60;
                    int remainTimeHour = remainTimeMin / 60;
                    int remainTimeRealMin = remainTimeMin % 60;
                    
                    freeGiftState.Show(string.Format(GameSingleton<Localizing>.instance.GetText("presentRemain"), remainTimeHour, remainTimeRealMin));
                }
            }

            {
                int saveTimeStamp = PlayScene.s_playerData.save_TimeStamp.i + 2 * 60;//2분
                // The ad reward button needs 2 minutes since the last ad reward and the manager's
                // ad check to pass.
                if (saveTimeStamp < totalSeconds && GameSingleton<BelraTroManager>.instance.IsShowAds())
                {
                    saveCoinBtn.gameObject.SetActive(true);
                    tipState.gameObject.SetActive(false);
                }
                else
                {
                    saveCoinBtn.SetActive(false);
                    int chance = UnityEngine.Random.Range(0, 3);
                    // Otherwise one tip is shown. An invite line appears on a 1-in-3 roll. Failing
                    // that, players past their first gift see the review button until they have
                    // reviewed, then the like button until they have liked. If both are done,
                    // nothing changes.
                    if (chance == 0)
                    {
                        tipState.Show(GameSingleton<Localizing>.instance.GetText("inviteGame"));
                    }
                    else if (PlayScene.s_playerData.freegiftCount.i > 1)
                    {
                        if (PlayScene.s_playerData.isReviwe.i == 0)
                        {
                            reviewBtn.gameObject.SetActive(true);
                            likeBtn.gameObject.SetActive(false);
                            tipState.gameObject.SetActive(false);
                        }
                        else if (PlayScene.s_isLike == 0)
                        {
                            likeBtn.gameObject.SetActive(true);
                            reviewBtn.gameObject.SetActive(false);
                            tipState.gameObject.SetActive(false);
                        }
                    }
                }
            }

            {
                int chance = UnityEngine.Random.Range(0, 3);
                if (chance == 0)
                {
                    isShowCharGainMoreGold = true;
                }
                else
                {
                    isShowCharGainMoreGold = false;
                }
            }
        }
    }
    
    void reviewGame()
    {
        Application.OpenURL("market://details?id=com.example.JumpSky");
        // Marked as reviewed as soon as the store page opens, so CheckReward stops offering the
        // review button.
        PlayScene.s_playerData.isReviwe.i = 1;
        PlayScene.SaveData();
    }

    void likeGame()
    {
        Application.OpenURL("https://www.facebook.com/pages/example-studio/000000000000000?sk=likes");
        // s_isLike is stored under its own PlayerPrefs key by SaveData, not inside playerData.
        PlayScene.s_isLike = 1;
        PlayScene.SaveData();
    }
    
    void saveCoin()
    {
        GameSingleton<BelraTroManager>.instance.ShowAds((int state) => {
            // Only callback state 2 grants the 35 gold; any other state leaves everything as it
            // is.
            if (state == 2)
            {
                gainGold.Show(35);
                PlayScene.s_playerData.gold.i += 35;
                
                saveCoinBtn.gameObject.SetActive(false);         
                tipState.Show(string.Format(GameSingleton<Localizing>.instance.GetText("earnAfter"), 35));

                TimeSpan timeSpan = DateTime.Now - DateTime.Parse("1970-01-01 09:00:00");			//1970년 이후 몇초가 지났는지 계산
                // Max keeps the stamp from moving backwards if the device clock is earlier than
                // the saved value.
                PlayScene.s_playerData.save_TimeStamp.i = Mathf.Max(PlayScene.s_playerData.save_TimeStamp.i, Convert.ToInt32(timeSpan.TotalSeconds));
                PlayScene.SaveData();
            }
        });
    }
    
    void charGain()
    {
        // The characterbox scene is loaded additively only while no instance is held; after that,
        // the existing object is reactivated.
        if (playScene.characterbox == null)
        {
            Application.LoadLevelAdditive("characterbox");
        }
        else
        {
            playScene.characterbox.SetActive(true);
        }
    }

    void freeGift()
    {
        freeGiftBtn.gameObject.SetActive(false);
        present.Show();
    }    

    void ShareF()
    {
        string path = Application.temporaryCachePath + "/share.png";
        // The PNG is written to the temporary cache, and its path goes to the share call along
        // with the formatted message, both alone and with a link appended.
        File.WriteAllBytes(path, sharetexture.EncodeToPNG());

        int maxscore = PlayScene.s_playerData.max_score.i;

        GameSingleton<BelraTroManager>.instance.ShareImage
        (
            string.Format(GameSingleton<Localizing>.instance.GetText("shareMessage"), scoreNow, maxscore),
            string.Format(GameSingleton<Localizing>.instance.GetText("shareMessage"), scoreNow, maxscore) + "\nhttps://share.example/JumpSky",
            path
        );
    }
    
    void Share()
    {
        // shareImage.Show receives waitShare as its callback, and the share itself is done in
        // waitShare.
        shareImage.Show(shareBtn.transform, 0.3f, waitShare);
    }

    public void waitShare()
    {
        string path = Application.temporaryCachePath + "/share.png";
        File.WriteAllBytes(path, sharetexture.EncodeToPNG());

        int maxscore = PlayScene.s_playerData.max_score.i;
        GameSingleton<BelraTroManager>.instance.ShareImage
        (
            string.Format(GameSingleton<Localizing>.instance.GetText("shareMessage"), scoreNow, maxscore),
            string.Format(GameSingleton<Localizing>.instance.GetText("shareMessage"), scoreNow, maxscore) + "\nhttps://share.example/JumpSky",
            path
        );
    }

    void goGame()
    {
        PlayScene.LoadingScene();
    }

    void goTrial()
    {
        // Picks a character the player does not own and sets it as a trial skin (skinType 2). It
        // then stamps the time that the 10-minute gate in ShowRewardOrShare reads, and saves
        // before reloading.
        PlayScene.s_trialIdx.i = resultRecommend.RandomNotHave();
        PlayScene.s_trial.i = 1;
        PlayScene.s_playerData.skinType.i = 2;
        PlayScene.s_playerData.skinIndex.i = PlayScene.s_trialIdx.i;
        TimeSpan timeSpan = DateTime.Now - DateTime.Parse("1970-01-01 09:00:00");
        PlayScene.s_playerData.trial_TimeStamp.i = Convert.ToInt32(timeSpan.TotalSeconds);
        PlayScene.SaveData();
        PlayScene.LoadingScene();
    }

    void showRank()
    {
        GameSingleton<BelraTroManager>.instance.ShowLeaderboard();
    }
}
