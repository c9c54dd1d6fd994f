/*
 * Free gift popup: Show opens it in the closed-box state, the first play press claims gold through
 * gainGold, and the second press closes it. gainGold raises freegiftCount and stamps the claim
 * time. GetFreegiftTime turns that count into the cooldown that Gameover.CheckReward compares
 * against, so the waits lengthen as more gifts are claimed.
 */
using UnityEngine;
using System;

public class Present : MonoBehaviour
{
    public tk2dTextMeshPack add;
    public tk2dTextMesh time;

    public GameObject present;
    public GameObject gain;

    // Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}
    
    public void Show()
    {
        gameObject.SetActive(true);
        present.SetActive(true);
        gain.SetActive(false);
    }

    void gainGold()
    {
        present.SetActive(false);
        gain.SetActive(true);

        // The payout shrinks with the claims so far, and Range excludes its top. Claim 0 gives
        // 120, claim 1 gives 90 or 100, claim 2 gives 80 or 90, claims 3 and 4 give 70 or 80, and
        // later claims give 50, 60 or 70.
        int freeGoldCount = 100;
        if (PlayScene.s_playerData.freegiftCount.i == 0)
        {
            freeGoldCount = 120;
        }
        else if (PlayScene.s_playerData.freegiftCount.i == 1)
        {
            freeGoldCount = UnityEngine.Random.Range(9, 11) * 10;
        }
        else if (PlayScene.s_playerData.freegiftCount.i == 2)
        {
            freeGoldCount = UnityEngine.Random.Range(8, 10) * 10;
        }
        else if (PlayScene.s_playerData.freegiftCount.i <= 4)
        {
            freeGoldCount = UnityEngine.Random.Range(7, 9) * 10;
        }
        else
        {
            freeGoldCount = UnityEngine.Random.Range(5, 8) * 10;
        }

        PlayScene.s_playerData.gold.i += freeGoldCount;
        // Incremented before GetFreegiftTime below, so the cooldown shown is for the next gift.
        // After the first claim the count is 1 and the wait is 3 minutes.
        PlayScene.s_playerData.freegiftCount.i++;

        add.SetText("" + freeGoldCount);

        TimeSpan timeSpan = DateTime.Now - DateTime.Parse("1970-01-01 09:00:00");			//1970년 이후 몇초가 지났는지 계산
        // Max keeps the stamp from moving backwards if the clock is earlier than the stored time.
        PlayScene.s_playerData.freegift_TimeStamp.i = Mathf.Max(PlayScene.s_playerData.freegift_TimeStamp.i, Convert.ToInt32(timeSpan.TotalSeconds));

        int afterTime = GetFreegiftTime();
        int minute = afterTime / 60;
        int hour = minute / 60;
        int min = minute % 60;
        // Shown as hours and zero-padded minutes; 10800 seconds appears as 3:00.
        string strTime = string.Format("{0}:{1:00}", hour, min);
        time.text = strTime;

        if (PlayScene.s_playerData.alram.i == 0)
        {
            // The reminder offer appears only while alram is 0, and the delay is passed in
            // milliseconds.
            GameSingleton<BelraTroManager>.instance.SystemMessage
            (
                string.Format(GameSingleton<Localizing>.instance.GetText("alramWindow"), strTime),
                (bool result) =>
                {
                    if (result)
                    {
                        GameSingleton<BelraTroManager>.instance.regiestAlarm
                        (
                        GameSingleton<Localizing>.instance.GetText("title_full"),
                        GameSingleton<Localizing>.instance.GetText("alramMessage"),
                        afterTime * 1000
                        );
                    }
                }
            );
        }
        PlayScene.SaveData();
    }

    public int GetFreegiftTime()
    {
        switch (PlayScene.s_playerData.freegiftCount.i)
        {
            case 1:
                return 3 * 60;
            case 2:
                return 6 * 60;
            case 3:
                return 30 * 60;
            case 4:
                return 60 * 60;
            case 5:
                return 3 * 60 * 60;
            // Count 0 also lands here, but CheckReward never asks for a cooldown before the first
            // claim.
            default:
                return 5 * 60 * 60;
        }
    }
    
    void play()
    {
        if (gain.activeSelf == false)
        {
            gainGold();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
