using UnityEngine;

/// <summary>
/// Shows eight collection milestones, from 5 to 40 owned characters. Opening the panel refreshes
/// the slots and saves the number of milestones reached, capped at 8, to
/// PlayScene.showUnlockCollectIdx and PlayerPrefs. IsNew compares that saved number with the
/// current one to flag milestones not yet seen.
/// </summary>
public class Collection: MonoBehaviour
{
	public tk2dTextMesh m_count;
	public Collection_Slot[] m_slotList;
	public int lastViewIdx;
	public GameObject m_skinList;

	// Use this for initialization
	void Start () {
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			clickBack();
		}
	}
	void Setting()
	{
		int now = PlayScene.s_playerData.GetHaveCharList().Count;
		
		m_count.text = string.Empty+now;
		
		m_slotList[0].Setting(5, "collection_5");
		m_slotList[1].Setting(10, "collection_10");
		m_slotList[2].Setting(15, "collection_15");
		m_slotList[3].Setting(20, "collection_20");
		m_slotList[4].Setting(25, "collection_25");
		m_slotList[5].Setting(30, "collection_30");
		m_slotList[6].Setting(35, "collection_35");
		m_slotList[7].Setting(40, "collection_40");
	}

	public bool IsNew()
	{
		int nowView = PlayScene.showUnlockCollectIdx;
		int max = PlayScene.s_playerData.GetHaveCharList().Count;
		max = Mathf.Min(max, 40);
		// For example, 23 owned characters give 23/5 = 4 milestones reached, so a saved value of 3
		// means one is new.
		if(nowView < max/5)
		{
			return true;
		}
		
		return false;
	}
	void OnEnable()
	{
		Setting();
		int max = PlayScene.s_playerData.GetHaveCharList().Count;
		max = Mathf.Min(max, 40);
		PlayScene.showUnlockCollectIdx = max/5;
		PlayerPrefs.SetInt("showUnlockCollectIdx", PlayScene.showUnlockCollectIdx);
		PlayerPrefs.Save();
	}
	
	void clickBack()
	{
		// Back reopens the skin list instead of only hiding this panel.
		m_skinList.gameObject.SetActive(true);
		gameObject.SetActive(false);
	}
}
