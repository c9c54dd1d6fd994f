using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The character window. custumSkinList holds one skin per custom character slot, dressed here
/// with its character and saved picture.
/// </summary>
public class SelectChar : MonoBehaviour {
	public List<skin> custumSkinList = new List<skin>();

	void Start()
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
}
