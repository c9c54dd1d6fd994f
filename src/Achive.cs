/*
 * Builds a panel of nine achievement slots, each checked against a fixed threshold: slot 0 uses
 * the like flag, slots 1 to 4 use the best score, and slots 5 to 8 use the cumulative score. Init
 * runs once, guarded by bInit. Both Start and IsNew call it, so IsNew can be asked before the
 * panel has ever been shown. IsNew reports whether any slot's reward button is active.
 */
using UnityEngine;

public class Achive: MonoBehaviour
{
	private bool bInit;
	public Achive_Slot[] m_slotList;
	public GameObject likeObj;
	/// <summary>
	/// titleList and countList are parallel by index, and both loops expect nine entries in each.
	/// </summary>
	private string[] titleList = new string[] {"face_book_like", "high_score_300", "high_score_700", "high_score_1100", "high_score_1300",
		"cumulative_score_3000", "cumulative_score_5000", "cumulative_score_10000", "cumulative_score_30000"
	};
	private int[] countList = new int[] {1, 300, 700, 1100, 1300, 3000, 5000, 10000, 30000};
	
	void clickBack()
	{
		gameObject.SetActive(false);
	}
	public bool IsNew()
	{
		Init();
		for(int i = 0; i < 9; ++i)
		{
			if(m_slotList[i].m_button.activeSelf == true)
			{
				return true;
			}
		}
		return false;
	}
	
	void Init()
	{
		if(bInit)
			return;
		
		for(int i = 0; i < 9; ++i)
		{
			int now = 5000;
			if(i == 0)
			{
				// s_isLike stays 0 until likeGame sets it to 1. Against a threshold of 1, the slot
				// only completes after liking, and the like button shows while the flag is 0.
				now = PlayScene.s_isLike;
				if(now == 0)
				{
					likeObj.SetActive(true);
				}
				else
				{
					likeObj.SetActive(false);
				}
			}
			else if(i < 5)
			{
				now = PlayScene.s_playerData.max_score.i;
			}
			else
			{
				now = PlayScene.s_cumulative_score.i;
			}
			m_slotList[i].Setting(titleList[i], now, countList[i]);
		}
		bInit = true;
	}
	
	// Use this for initialization
	void Start () {
		Init();
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			clickBack();
		}
	}
	
	void likeGame()
	{
		Application.OpenURL("https://www.facebook.com/pages/ExampleStudio/000000000000000?sk=likes");
		// The flag is saved and then slot 0 is set again with count 1, so it unlocks at once
		// without a second Init, which bInit would block.
		PlayScene.s_isLike = 1;
		PlayScene.SaveData();
		m_slotList[0].Setting(titleList[0], 1, countList[0]);
		likeObj.SetActive(false);
	}
}
