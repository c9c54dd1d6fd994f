using UnityEngine;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The character window. custumSkinList holds one skin per custom character slot, dressed here
/// with its character and saved picture. Its buttons choose the next play's character, buy a
/// locked one, open the collection and make custom characters.
/// </summary>
public class SelectChar : MonoBehaviour {
	public List<skin> custumSkinList = new List<skin>();
	public skinList m_skinList;
	public GameObject m_collection;
	public BuyButton buyButton;

	// The custom slot (1 or 2) whose character is being chosen; 0 when none.
	int custumSlot = 0;

	void Start()
	{
		Setting();
	}

	void Setting()
	{
		var custum = PlayScene.s_playerData.custumChar;
		for(int i=0;i<custum.Count;i++)
		{
			skin s = custumSkinList[i];
			s.SetChar(custum[i].idx.i);
			s.m_skinState.image.gameObject.SetActive(false);
			var tex = CustumSkin.GetTexture(custum[i].fileName);
			s.custumSprite.texture = tex != null ? tex : s.baseTex;
			s.custumSprite.ForceBuild();
			s.custumSprite.gameObject.SetActive(true);
		}
	}

	void Update()
	{
		// The back key is the collection's while it is open over this window.
		if(m_collection.activeSelf == false && Input.GetKeyDown(KeyCode.Escape))
		{
			clickBack();
		}
	}

	void clickBack()
	{
		if(custumSlot > 0)
		{
			ShowAll();
			return;
		}
		gameObject.SetActive(false);
	}

	void clickCollection()
	{
		m_skinList.gameObject.SetActive(false);
		m_collection.SetActive(true);
	}

	/// <summary>
	/// Random -> skinType 0, custom slot -> 1 and its index in custumChar, owned -> 2 and its prefab
	/// index, saved for the next play; a locked character is bought. While a custom slot is being
	/// made, an owned character takes the gallery's picture instead.
	/// </summary>
	void clickSelect()
	{
		var data = PlayScene.s_playerData;
		SkinState s = m_skinList.GetSelectChar();
		if(custumSlot > 0)
		{
			if(s != null && data.ContainHaveChar(s.idx)) PickImage(s.idx);
			return;
		}
		if(s == null)
		{
			// select is -(count+1) for random and -count+i for custom slot i.
			int i = data.custumChar.Count + m_skinList.select;
			data.skinType.i = i < 0 ? 0 : 1;
			if(i >= 0) data.skinIndex.i = i;
		}
		else if(data.ContainHaveChar(s.idx))
		{
			data.skinType.i = 2;
			data.skinIndex.i = s.idx;
		}
		else
		{
			buyButton.Setting(s.m_productID, (string sku) => Recommend.Bought(m_skinList.GetProduct(sku).idx));
			buyButton.SendMessage("Buy");
			return;
		}
		PlayScene.SaveData();
		PlayScene.LoadingScene();
	}

	/// <summary>
	/// A bought custom slot hides the picker's images and slots until an owned character is chosen
	/// for its picture; an unbought one is bought first.
	/// </summary>
	void clickCustum(int slot)
	{
		string pid = "custum_unlock_slot_" + slot;
		var product = GameSingleton<BelraTroManager>.instance.GetProductInfo(pid);
		System.Action<string> use = (string sku) => {
			custumSlot = slot;
			m_skinList.SetImageActive(false);
			m_skinList.goSelect(0);
		};
		if(product != null && product.isBuy) use(pid);
		else GameSingleton<BelraTroManager>.instance.BuyItem(pid, string.Empty, use);
	}

	// The picture is saved as a file and the slot keeps it with the character idx.
	void PickImage(int idx)
	{
		int slot = custumSlot;
		GameSingleton<BelraTroManager>.instance.PickImage((byte[] bytes) => {
			string fileName = "custum" + slot + ".png";
			File.WriteAllBytes(Application.persistentDataPath + "/" + fileName, bytes);
			var custum = PlayScene.s_playerData.custumChar;
			var data = new PlayScene.CustumData(idx, fileName);
			if(slot > custum.Count) custum.Add(data);
			else custum[slot-1] = data;
			PlayScene.SaveData();
			ShowAll();
			m_skinList.goSelect(custum.IndexOf(data) - custum.Count);
		});
	}

	// Leaves the custom slot: the images, the random and the custom slots come back.
	void ShowAll()
	{
		custumSlot = 0;
		Setting();
		m_skinList.SetImageActive(true);
		m_skinList.ResetCustumSkin();
	}
}
