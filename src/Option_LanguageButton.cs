/*
 * One language button: SetIdx stores the index and labels the button from Localizing's
 * LocalTypeText, or with "-" when the index is past the end.
 */
using UnityEngine;

public class Option_LanguageButton : MonoBehaviour
{
    private int idx;

    public void SetIdx(int idx)
    {
        this.idx = idx;
        tk2dTextMesh txt = GetComponentInChildren<tk2dTextMesh>();
        if (idx < GameSingleton<Localizing>.instance.LocalTypeText.Length)
        {
            txt.text = GameSingleton<Localizing>.instance.LocalTypeText[idx];
        }
        else
        {
            txt.text = "-";
        }
    }

    void onClick()
    {
        // Choosing the current language does nothing; any other choice saves it, reloads the texts
        // and reloads the scene.
        if (PlayScene.s_playerData.language.i != idx)
        {
            PlayScene.s_playerData.language.i = idx;
            PlayScene.SaveData();
            GameSingleton<Localizing>.instance.loadLanguageType();

            PlayScene.LoadingScene();
        }
    }
}
