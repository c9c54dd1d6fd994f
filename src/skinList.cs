/*
 * Horizontal character picker. Init instantiates every prefab, splits them into owned and unowned
 * previews, and lines them up at distance spacing, with a random slot and custom slots placed to
 * the left. select is negative for the random slot (-(customCount+1)) and custom slots
 * (-customCount+i), runs from 0 across owned previews, then continues through unowned ones. Update
 * applies drag momentum, clamps scrolling, selects the slot nearest the center and enlarges it.
 */
using UnityEngine;
using System.Collections.Generic;

public class skinList : MonoBehaviour {
	public List<GameObject> list;

	List<skin> custum_char_list;
	List<SkinState> have_char_list;
	List<SkinState> non_char_list;

	public int select = 0;

	public GameObject custumObj;
	public SelectChar selectWindow;
	public Transform charRandom;
	public Transform charAxis;
	public Transform CustumslotAxis;
	public float addX;
	/// <summary>
	/// Init runs only once; later calls from Start or elsewhere return immediately.
	/// </summary>
	bool bInit = false;


	public void Init()
	{
		if(bInit) return;

		int _skinType = PlayScene.s_playerData.skinType.i;
		int _skinIndex = PlayScene.s_playerData.skinIndex.i;

		custum_char_list = new List<skin>();
		have_char_list = new List<SkinState>();
		non_char_list = new List<SkinState>();

		bool have = false;
		for(int i=0;i<list.Count;i++)
		{
			var org = Instantiate(list[i]) as GameObject;
			org.name = list[i].name;

			// Not use trail renderer
			TrailRenderer[] trails = org.GetComponentsInChildren<TrailRenderer>(true);
			for( int t=0;t<trails.Length;++t) { trails[t].enabled = false; }

			SkinState skinState = org.GetComponent<SkinState>();
			skinState.idx = i;
			// Each preview gets its own custom-skin attachment, which Update shows only when the
			// preview's image is hidden and the preview is not selected.
			GameObject _custumSkin = Instantiate(custumObj) as GameObject;
			skinState.attach = _custumSkin;

	
			_custumSkin.transform.parent = skinState.transform;
			_custumSkin.transform.localPosition = Vector3.zero;


			if(PlayScene.s_playerData.ContainHaveChar(i))
			{
				have_char_list.Add(skinState);
			}else
			{
				// A character not recorded as owned but whose store product reports bought is
				// added to the owned data, and have triggers a save at the end.
				var product = BelraTroManager.instance.GetProductInfo(skinState.m_productID);
				if (product != null && product.isBuy) 
				{
					PlayScene.s_playerData.AddHaveCharList(i);
					have = true;
					have_char_list.Add(skinState);
				}
				else
				{
					non_char_list.Add(skinState);
				}
			}
		}

		for(int i=0;i<have_char_list.Count;i++)
		{
			have_char_list[i].transform.parent = charAxis;
			have_char_list[i].image.color = Color.white;
			// Owned previews sit at x = i·distance, e.g. the third at 0.7 with 0.35 spacing;
			// unowned ones continue after them at z -0.1 and are tinted 0.2 grey.
			have_char_list[i].transform.localPosition = new Vector3(i*distance,1f,-2f);
			have_char_list[i].transform.localScale = Vector3.one;
			var particles = have_char_list[i].GetComponentsInChildren<ParticleSystem>(true);
			for( int j=0;j<particles.Length;++j) { particles[j].Stop(); }
			// For skin type 2, the saved index is matched against each preview's idx to restore
			// the selection.
			if( (_skinType == 2) && (_skinIndex == have_char_list[i].idx) )
			{
				select = i;
			}
		}

		for(int i=0;i<non_char_list.Count;i++)
		{
			non_char_list[i].transform.parent = charAxis;

			var images = non_char_list[i].GetComponentsInChildren<tk2dSprite>(true);
			for( int j=0;j<images.Length;++j) { images[j].color = new Color(0.2f,0.2f,0.2f); }
			var particles = non_char_list[i].GetComponentsInChildren<ParticleSystem>(true);
			for( int j=0;j<particles.Length;++j) { particles[j].Stop(); }

			non_char_list[i].transform.localPosition = new Vector3((have_char_list.Count+i)*distance,1f,-0.1f);
			non_char_list[i].transform.localScale = Vector3.one;
			if( (_skinType == 2) && (_skinIndex == non_char_list[i].idx) )
			{
				select = have_char_list.Count + i;
			}
		}
			


		// Needs custum_char_list to already exist, since it clears that list and refills it from
		// the select window.
		ResetCustumSkin();

		// 심리스를 조건
		if(_skinType == 0)
		{
			// 랜덤 심리스
			select = -(PlayScene.s_playerData.custumChar.Count+1);
		}
		else if(_skinType == 1)
		{
			// 커스텀 심리스
			select = -PlayScene.s_playerData.custumChar.Count+_skinIndex;
		}

		// A container x of -select·distance centers the chosen slot: with 2 custom characters and
		// skin type 1, index 1, select is -1, so the container sits at +0.35 and that slot at
		// -0.35.
		transform.localPosition = new Vector3( -select*distance,2.5f,-10f);
		addX = -select*distance;
		if(have) PlayScene.SaveData();

		bInit = true;
	}

	void Start () 
	{
		Init();
	}
	public float distance = 0.35f;

	void Update () 
	{
		Vector3 pos = transform.localPosition;
		pos.x = addX;
		transform.localPosition = pos;

		// While released, speed moves addX and decays toward zero; while pressed, it decays faster
		// and Move drives addX.
		if(!bPress && speed != 0f)
		{
			float move = speed * Time.deltaTime * 20f;
			addX += move;
			speed = Mathf.Lerp(speed,0f,tk2dUITime.deltaTime*2.5f);
		}
		if(bPress)
		{
			speed = Mathf.Lerp(speed,0f,tk2dUITime.deltaTime*10f);
		}
		// Example: 3 owned, 2 unowned, 2 custom and 0.35 spacing limit the scroll to between -1.75
		// and 1.05.
		addX = Mathf.Clamp(addX,-(have_char_list.Count+non_char_list.Count) * distance,(custum_char_list.Count+1) * distance);

		// 양 끝에 붙었을때 기본 심리를 찾는 용
		float min = (1+custum_char_list.Count+ have_char_list.Count + non_char_list.Count)*distance;
		// min starts at the full strip length, so the random slot wins first, and a later slot
		// replaces it only when it is strictly nearer the center.
		float len = Mathf.Abs(transform.localPosition.x+charRandom.transform.localPosition.x);
		if(len < min)
		{
			select = -(custum_char_list.Count+1);
			min = len;
		}

		// 커스텀 캐릭터 보정
		for(int i=0;i<custum_char_list.Count;i++)
		{
			len = Mathf.Abs(transform.localPosition.x+custum_char_list[i].transform.localPosition.x);
			if(len < min)
			{
				select = -custum_char_list.Count+i;
				min = len;
			}
		}


		for(int i=0;i<have_char_list.Count;i++)
		{
			len = Mathf.Abs(transform.localPosition.x+have_char_list[i].transform.localPosition.x);
			if(len < min)
			{
				select = i;
				min = len;
			}
		}

		for(int i=0;i<non_char_list.Count;i++)
		{
			len = Mathf.Abs(transform.localPosition.x+non_char_list[i].transform.localPosition.x);
			if(len < min)
			{
				select = have_char_list.Count+i;
				min = len;
			}
		}

		for(int i=0;i<custum_char_list.Count;i++)
		{
			len = Mathf.Abs(transform.localPosition.x+custum_char_list[i].transform.localPosition.x);
			if(len < min)
			{
				select = -custum_char_list.Count+i;
				min = len;
			}
		}

		// 심리스 집계
		if(-(custum_char_list.Count+1) == select)
		{
			charRandom.localScale = Vector3.one * 1.5f;
		}else
		{
			charRandom.localScale = Vector3.one * 0.8f;
		}


		for(int i=0;i<custum_char_list.Count;i++)
		{
			// Custom slot i is selected when i equals customCount+select, which inverts select =
			// -customCount+i.
			if(i == custum_char_list.Count+select )
			{
				custum_char_list[i].m_skinState.image.SortingOrder = 1;
				custum_char_list[i].transform.localScale = Vector3.one * 1.5f;
			}else
			{
				custum_char_list[i].m_skinState.image.SortingOrder = 0;
				custum_char_list[i].transform.localScale = Vector3.one * 0.8f;
			}
		}

		for(int i=0;i<have_char_list.Count;i++)
		{
			if(i == select )
			{
				have_char_list[i].image.SortingOrder = 1;
				have_char_list[i].transform.localScale = Vector3.one * 1.5f;
			}else
			{
				have_char_list[i].image.SortingOrder = 0;
				have_char_list[i].transform.localScale = Vector3.one * 0.8f;
			}


			// The attachment shows only for previews whose image is hidden (see SetImageActive)
			// and that are not selected.
			if(have_char_list[i].image.gameObject.activeSelf == false && i != select)
			{
				have_char_list[i].attach.SetActive(true);

			}
			else
			{
				have_char_list[i].attach.SetActive(false);
			}
		}

		for(int i=0;i<non_char_list.Count;i++)
		{
			if(i+have_char_list.Count == select )
			{
				non_char_list[i].image.SortingOrder = 1;
				non_char_list[i].transform.localScale = Vector3.one * 1.5f;
			}else
			{
				non_char_list[i].image.SortingOrder = 0;
				non_char_list[i].transform.localScale = Vector3.one * 0.8f;
			}


			if(non_char_list[i].image.gameObject.activeSelf == false && i+have_char_list.Count != select)
			{
				non_char_list[i].attach.SetActive(true);

			}
			else
			{
				non_char_list[i].attach.SetActive(false);
			}
		}
		
		// 선택지를 보정한다.
		if( Mathf.Abs(speed) < 0.1f && !bPress)
		{
			// Once speed drops below 0.1 with nothing pressed, addX eases toward -select·distance
			// to center the chosen slot.
			addX = Mathf.Lerp(addX,-select*distance,10f * tk2dUITime.deltaTime);
		}

	}

	float speed;
	bool bPress;

	/// <summary>
	/// Searches unowned previews only and returns null when no product ID matches.
	/// </summary>
	public SkinState GetProduct(string pid)
	{
		for(int i=0;i<non_char_list.Count;i++)
		{
			if(non_char_list[i].m_productID.Equals(pid))
			{
				return non_char_list[i];
			}
		}
		return null;
	}

	public void ResetCustumSkin()
	{
		// The random slot sits one step left of the custom slots, e.g. with 2 custom characters at
		// -3·distance, the customs at -2 and -1.
		charRandom.localPosition = new Vector3(-(PlayScene.s_playerData.custumChar.Count+1)*distance,1f,-2f);
		charRandom.gameObject.SetActive(true);

		custum_char_list.Clear();

		for(int i=0;i<PlayScene.s_playerData.custumChar.Count;i++)
		{
			custum_char_list.Add(selectWindow.custumSkinList[i]);
			selectWindow.custumSkinList[i].transform.parent = CustumslotAxis;
			selectWindow.custumSkinList[i].transform.localPosition = new Vector3(-(PlayScene.s_playerData.custumChar.Count-i)*distance,1f,-2f);
			selectWindow.custumSkinList[i].gameObject.SetActive(true);

		}
	}

	public void goSelectFromIdx(int idx)
	{
		
		for(int i=0;i<have_char_list.Count;i++)
		{
			if(idx == have_char_list[i].idx)
			{
				goSelect(i);
				break;
			}
		}
	}

	/// <summary>
	/// Sets position and addX directly, so Update does not ease from the old spot.
	/// </summary>
	public void goSelect(int select)
	{
		this.select = select;
		transform.localPosition = new Vector3( -select*distance,2.5f,-10f);
		addX = -select*distance;
	}

	public SkinState GetSelectChar()
	{
		// Negative select means the random slot or a custom slot, neither of which has a SkinState
		// here.
		if(select < 0) return null;
		if(select < have_char_list.Count)
		{
			return have_char_list[select];
		}
		return non_char_list[select-have_char_list.Count];
	}

	public void press(bool on)
	{
		this.bPress = on;
	}
	/// <summary>
	/// Each call shifts the strip by at most 0.3 units but adds the full move to speed, which
	/// carries momentum after release.
	/// </summary>
	public void Move(float move)
	{
		addX += Mathf.Clamp(move,-0.3f,0.3f);
		speed += move;
	}

	/// <summary>
	/// Hiding resets select to the first owned slot and drops the custom and random slots; showing
	/// does not bring them back.
	/// </summary>
	public void SetImageActive(bool active)
	{
		if(!active)
		{
			select = 0;

			custum_char_list.Clear();
			charRandom.gameObject.SetActive(false);
		}
		for(int i=0;i<have_char_list.Count;i++)
		{
			if(have_char_list[i].image != null)
				have_char_list[i].image.gameObject.SetActive(active);
		}
		for(int i=0;i<non_char_list.Count;i++)
		{
			if(non_char_list[i].image != null)
				non_char_list[i].image.gameObject.SetActive(active);
		}
	}
}
