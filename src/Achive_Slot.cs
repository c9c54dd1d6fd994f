/*
 * Shows one achievement row. Setting greys the row out while count is below max. Otherwise it
 * highlights the row and shows the reward button, unless PlayerPrefs already holds a string under
 * the slot id. clickReward stores the id under itself as the claim marker, adds 60 gold and plays
 * the coin effect, so each id pays out once.
 */
using UnityEngine;

public class Achive_Slot: MonoBehaviour
{
	private string m_id;
	public tk2dSlicedSprite m_sprite;
	public ResultStateText m_descript;
	public ResultStateText m_count;
	public GameObject m_button;
	
	public ParticleSystem coinParticle;
	
	void OnEnable () {
		coinParticle.gameObject.SetActive(false);
	}
	
	public void Setting(string id, int count, int max)
	{
		m_id = id;
		if(count < max)
		{
			m_descript.org.color = new Color(0.59607846f, 0.59607846f, 0.59607846f);
			m_sprite.color = new Color(0.0f, 0.0f, 0.0f, 0.52549019f);
			m_button.SetActive(false);
		}
		else
		{
			m_descript.org.color = Color.white;
			m_sprite.color = new Color(0.0f, 0.31372549f, 0.62352943f, 0.7058824f);
			// An empty or missing stored string means the reward has not been claimed yet.
			if(string.IsNullOrEmpty(PlayerPrefs.GetString(m_id)))
			{
				m_button.SetActive(true);
			}
			else
			{
				m_button.SetActive(false);
			}
			
		}
		m_descript.Show(GameSingleton<Localizing>.instance.GetText(id));
		// For example, count 450 and max 700 show as "450/700".
		m_count.Show(count+"/"+max);
	}
	
	void clickReward()
	{
		PlayerPrefs.SetString(m_id, m_id);
		PlayScene.s_playerData.gold.i += 60;
		PlayScene.SaveData();
		SoundManager.PlaySound("gold");
		coinParticle.gameObject.SetActive(true);
		coinParticle.Play();
		m_button.SetActive(false);
	}
}
