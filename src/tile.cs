/*
 * Pooled cloud tiles reset their state in Setting on each reuse, and the gameover flag there also
 * shows the poison mark. SetBonus and ClearTile switch the rainbow and poison marks. Play and
 * PoisonPlay show landing effects, while Update runs the sink once down is set, then hands the
 * tile and its poison effect back to the map's pools.
 */
using UnityEngine;

/// <summary>
/// A cloud in Map's five-lane grid. It holds for delay seconds after the landing, then sinks and
/// goes back to the pool 10 units below the player.
/// </summary>
public class tile : MonoBehaviour {
	public player p;
	public Map map;
	public int line;
	public int index;

	public tk2dSprite baseImage;
	public GameObject rainbow;
	public GameObject poison;
	public gold gold;

	public GameObject downEffectObj;
	public GameObject rainbowEffectObj;
	public GameObject poisonEffectObj;

	public bool m_bGameover = false;
	public bool bonus = false;
	public float speed = 0;
	public bool effect = false;
	public bool down = false;
	public float delay = 0;

	GameObject poisonEffect;

	public void Setting(bool gameover)
	{
		m_bGameover = gameover;
		bonus = false;
		speed = 0;
		effect = false;
		down = false;
		delay = 0;
		rainbow.SetActive(false);
		poison.SetActive(gameover);
		// A coin still carried from the last use stays hidden until Map's coin chance hits.
		if(gold != null)
		{
			gold.gameObject.SetActive(false);
		}
	}

	public void SetBonus()
	{
		bonus = true;
		rainbow.SetActive(true);
	}

	public void ClearTile()
	{
		m_bGameover = false;
		bonus = false;
		rainbow.SetActive(false);
		poison.SetActive(false);
	}

	public void Play()
	{
		// effect limits the landing effect and sound to once per use, until Setting clears it.
		if(effect) return;
		effect = true;
		ShowEffect(downEffectObj);
		string sound = p.m_skin.m_skinState.m_cloud_sound;
		if(!string.IsNullOrEmpty(sound))
		{
			SoundManager.PlaySound(sound);
		}
	}

	public void PoisonPlay()
	{
		// A tile holds at most one poison effect, parented to it so it sinks along and is pooled
		// again in Update.
		if(poisonEffect != null) return;
		if(map.poisonEffectPoolList.Count > 0)
		{
			poisonEffect = map.poisonEffectPoolList.Pop();
		}
		else
		{
			poisonEffect = Instantiate(poisonEffectObj) as GameObject;
		}
		poisonEffect.transform.parent = transform;
		poisonEffect.transform.localPosition = Vector3.zero;
		poisonEffect.SetActive(true);
	}

	public void RainbowPlay()
	{
		ShowEffect(rainbowEffectObj);
	}

	void ShowEffect(GameObject org)
	{
		// These effects are not pooled or parented, so they stay where the tile was.
		GameObject e = Instantiate(org) as GameObject;
		e.transform.position = transform.position;
		e.SetActive(true);
	}

	public void ClearGold()
	{
		// Needs a coin; gold is null afterwards.
		gold.gameObject.SetActive(false);
		map.goldPoolList.Push(gold);
		gold = null;
	}

	void Update()
	{
		if(down)
		{
			if(delay > 0)
			{
				delay -= Time.deltaTime;
			}
			else
			{
				// Falls with a steady pull, 10% weaker with 35 characters owned.
				speed += 3f * PlayScene.CloudSpeedRate() * Time.deltaTime;
				// Speed grows by 3 per second times the rate, so with rate 1 it is 3 units per
				// second after one second.
				transform.Translate(0, -speed * Time.deltaTime, 0);
			}
		}

		if(p.transform.position.y - transform.position.y > 10)
		{
			// Removed by name so the map no longer tracks it once pooled.
			map.tileList.Remove(name);
			if(poisonEffect != null)
			{
				poisonEffect.SetActive(false);
				poisonEffect.transform.parent = map.poolRoot;
				map.poisonEffectPoolList.Push(poisonEffect);
				poisonEffect = null;
			}
			gameObject.SetActive(false);
			transform.parent = map.poolRoot;
			map.tilePoolList.Push(this);
		}
	}
}
