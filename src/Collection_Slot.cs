using UnityEngine;

/// <summary>
/// Renders one collection milestone. Its name and description come from the localised id and
/// id+"_descript". The row is locked and dimmed while the owned character count is below count, and
/// unlocked with bright colours once the count reaches it.
/// </summary>
public class Collection_Slot: MonoBehaviour
{
	public tk2dSlicedSprite m_sprite;
	public tk2dSprite m_lock;
	public tk2dTextMesh m_count;
	public tk2dTextMesh m_count_sub;
	public ResultStateText m_name;
	public ResultStateText m_descript;
	public void Setting(int count, string id)
	{
		// The total is recounted on each call, so every slot compares against the same current
		// total.
		int now = PlayScene.s_playerData.GetHaveCharList().Count;
		
		m_count.text = string.Empty+count;
		m_name.Show(GameSingleton<Localizing>.instance.GetText(id));
		m_descript.Show(GameSingleton<Localizing>.instance.GetText(id+"_descript"));
		
		// Reaching the count exactly unlocks the row, so owning 10 characters unlocks the 10
		// milestone.
		if(now < count)
		{
			m_lock.gameObject.SetActive(true);
			m_sprite.color = new Color(0.0f, 0.20784314f, 0.41176471f, 0.52549019f);
			m_name.org.color = new Color(0.42745098f, 0.42745098f, 0.42745098f);
			m_descript.org.color = new Color(0.47843137f, 0.47843137f, 0.47843137f);
			m_count.color = new Color(0.21960784f, 0.21960784f, 0.21960784f);
			m_count_sub.color = new Color(0.22745098f, 0.22745098f, 0.22745098f);
		}
		else
		{
			m_lock.gameObject.SetActive(false);
			m_sprite.color = new Color(0.0f, 0.50196078f, 1f, 0.7058824f);
			m_name.org.color = Color.white;
			m_descript.org.color = new Color(1.0f, 0.8117647f, 0.4627451f);
			m_count.color = Color.white;
			m_count_sub.color = Color.white;
		}
		
	}
}
