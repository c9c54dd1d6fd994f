/*
 * Instantiates the player's character model under this object from a prefab list. The index comes
 * from the saved skin type: a random owned character, a custom slot's idx, or the stored index.
 * Custom skins hide the model image and show a separate sprite built from a loaded texture.
 */
using UnityEngine;
using System.Collections.Generic;

public class skin : MonoBehaviour {

	int	idx = 0;
	
	public List<GameObject> list;
	public GameObject obj;
	public SkinState m_skinState;

	public tk2dSpriteFromTexture custumSprite;
	public Texture2D baseTex;


	/// <summary>
	/// Does nothing while a model exists, so the character is picked only once until obj is
	/// cleared.
	/// </summary>
	public void Setting()
	{
		// 원본이 생성되진 않았으므로 생성해 줌
		if( obj == null )
		{
			if(PlayScene.s_playerData.skinType.i == 0)
			{
				// 가지고 있는 케릭터들 중 랜덤으로 스킨 적용
				var have_skin_list = PlayScene.s_playerData.GetHaveCharList();
				// Integer Random.Range excludes the upper bound, so pick is always a valid index
				// into the owned list.
				int pick = Random.Range(0,have_skin_list.Count);
				var skin_value = have_skin_list[pick];
				this.idx = skin_value.i;
			}
			else if(PlayScene.s_playerData.skinType.i == 1)
			{
				// 커스텀 케릭터
				this.idx = PlayScene.s_playerData.custumChar[PlayScene.s_playerData.skinIndex.i].idx.i;
			}
			else if(PlayScene.s_playerData.skinType.i == 2)
			{
				// 셀렉트 케릭터
				this.idx = PlayScene.s_playerData.skinIndex.i;
			}
			else // 디폴트 케릭터
			{
				this.idx = PlayScene.s_playerData.skinIndex.i;
			}

			obj = Instantiate(list[idx]) as GameObject;
			obj.transform.parent = transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			obj.name = "cha";

			m_skinState = obj.GetComponent<SkinState>();




			// 이미지가 커스텀이면 이미지를 강제로 스킨을 입힘
			if(PlayScene.s_playerData.skinType.i == 1)
			{
				m_skinState.image.gameObject.SetActive(false);

				// When no texture is found for the saved file name, baseTex is built onto the
				// sprite instead.
				var tex = CustumSkin.GetTexture(PlayScene.s_playerData.custumChar[PlayScene.s_playerData.skinIndex.i].fileName);
				if(tex != null)
				{
					m_skinState.image.gameObject.SetActive(false);
					custumSprite.texture = tex;
					custumSprite.ForceBuild();
					custumSprite.gameObject.SetActive(true);

				}else
				{
					m_skinState.image.gameObject.SetActive(false);
					custumSprite.texture = baseTex;
					custumSprite.ForceBuild();
					custumSprite.gameObject.SetActive(true);

				}

			}


		}
	}

	public string GetCharName()
	{
		return list[idx].name;
	}

	public void SetChar(int value)
	{
		if(obj != null)
		{
			Destroy(obj);
		}

		// Unlike Setting, this leaves idx unchanged, so GetCharName still reports the earlier
		// pick.
		obj = Instantiate(list[value]) as GameObject;
		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.name = "cha";
		m_skinState = obj.GetComponent<SkinState>();



	}

}
