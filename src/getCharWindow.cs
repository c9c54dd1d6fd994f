/*
 * Character lottery window. The buy button shows only while the player has at least 100 gold.
 * GetSkin draws a character, records and equips it, takes 100 gold, saves, and unlocks an
 * achievement; Escape goes to the loading scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class getCharWindow : MonoBehaviour {

	public skin skin;
	public tk2dTextMesh cha_name;
	public GameObject buy_btn;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
		if( PlayScene.s_playerData.gold.i >= 100 ) {

			buy_btn.SetActive(true);
			
		} else {
			
			buy_btn.SetActive(false);
		}

		if( Input.GetKeyDown(KeyCode.Escape) ) {
			
			play();
		}
	}

	public void GetSkin() {

		int charIdx;
		// Random.Range with ints excludes the upper bound, so the default pick runs from index 1
		// to Count-1 and never yields index 0.
		charIdx = Random.Range(1, skin.list.Count);

		// While the player owns fewer than three characters, the draw is narrowed to entries whose
		// m_lottoType is non-zero; if none qualify, the default pick stands.
		if( PlayScene.s_playerData.haveChar.Count < 3 ){
			List<int> lotto = new List<int>();
			for( int i=0; i<skin.list.Count; ++i ){
				if(skin.list[i]){
					SkinState skinState = skin.list[i].GetComponent<SkinState>();
					if(skinState.m_lottoType != 0){
						lotto.Add(i);
					}
				}
			}
			if(lotto.Count>0){
				int pick=Random.Range(0, lotto.Count);
				charIdx = lotto[pick];
			}
		}
		PlayScene.s_playerData.AddHaveCharList( charIdx );
		cha_name.text = GameSingleton<Localizing>.instance.GetText( skin.list[ charIdx ].name );

		skin.gameObject.SetActive( true );

		skin.SetChar( charIdx );
		PlayScene.s_playerData.skinType.i = 2;
		PlayScene.s_playerData.skinIndex.i = charIdx;
		PlayScene.s_playerData.gold.i -= 100;
		PlayScene.SaveData();

		SoundManager.PlaySound("getChar");

		GameSingleton<BelraTroManager>.instance.AchievementUnlockFromIdx(BelraTroManager.Achievement.other_charactor);
	}

	void share() {

	}

	void play() {
		
		PlayScene.LoadingScene();
	}
}
