/*
 * Share buttons for the result window. Each one writes Gameover's screenshot as a PNG to the
 * temporary cache, formats the share message from the current and best score, and passes both to
 * the manager. On success the callback adds 20 gold, saves, shows the gold popup and returns to
 * the reward panel. It relies on Gameover.Show having set sharetexture first.
 */
using UnityEngine;
using System.IO;

public class PlatformShare : MonoBehaviour {
    
    public Gameover m_gameOverWindow;

    void Start()
    {
    }

    void Update()
    {
    }

    void ShareFacebook()
    {
        string path = Application.temporaryCachePath + "/share.png";
        File.WriteAllBytes(path, m_gameOverWindow.sharetexture.EncodeToPNG());

        int maxscore = PlayScene.s_playerData.max_score.i;

        string message = string.Format(GameSingleton<Localizing>.instance.GetText("shareMessage"), m_gameOverWindow.scoreNow, maxscore);

        GameSingleton<BelraTroManager>.instance.ShareFacebook(     message, "https://share.example/JumpSky", path, () =>
        {
            PlayScene.s_playerData.gold.i += 20;
            PlayScene.SaveData();
            m_gameOverWindow.gainGold.Show(20);
            back();
        });

    }

    void ShareTweeter()
    {
        string path = Application.temporaryCachePath + "/share.png";
        File.WriteAllBytes(path, m_gameOverWindow.sharetexture.EncodeToPNG());

        int maxscore = PlayScene.s_playerData.max_score.i;

        string message = string.Format(GameSingleton<Localizing>.instance.GetText("shareMessage"), m_gameOverWindow.scoreNow, maxscore);

        GameSingleton<BelraTroManager>.instance.ShareTweet(             message, "https://share.example/JumpSky", path, () =>
        {
            PlayScene.s_playerData.gold.i += 20;
            PlayScene.SaveData();
            m_gameOverWindow.gainGold.Show(20);
            back();
        });
    }

    void back()
    {
        // Hides this panel before ShowReward so that the reward panel is what stays visible.
        gameObject.SetActive(false);
        m_gameOverWindow.ShowReward();
    }
}
