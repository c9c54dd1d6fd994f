using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Offers one character for sale after a game; a purchase owns and selects it.
/// </summary>
public class Recommend : MonoBehaviour {
	public skin skin;
	public tk2dTextMesh cha_name;
	public BuyButton buyButton;

	public void Setting(int idx)
	{
		skin.SetChar(idx);
		cha_name.text = GameSingleton<Localizing>.instance.GetText(skin.list[idx].name);
		buyButton.Setting(skin.m_skinState.m_productID, (string sku) => Bought(idx));
	}

	/// <summary>
	/// A bought character is owned and selected, and saved.
	/// </summary>
	public static void Bought(int idx)
	{
		PlayScene.s_playerData.AddHaveCharList(idx);
		PlayScene.s_playerData.skinType.i = 2;
		PlayScene.s_playerData.skinIndex.i = idx;
		GameSingleton<BelraTroManager>.instance.AchievementUnlockFromIdx(BelraTroManager.Achievement.buy_charactor);
		PlayScene.SaveData();
	}

	public void RandomSetting()
	{
		Setting(RandomNotHave());
	}

	/// <summary>
	/// A random character not owned; the first one when all are owned.
	/// </summary>
	public int RandomNotHave()
	{
		List<int> notHave = new List<int>();
		for(int i=0;i<skin.list.Count;i++)
		{
			if(!PlayScene.s_playerData.ContainHaveChar(i)) notHave.Add(i);
		}
		return notHave.Count > 0 ? notHave[Random.Range(0, notHave.Count)] : 0;
	}
}
