/*
 * Collectible gold that, when a "player"-tagged collider enters its trigger, plays a coin sound,
 * adds one to the player's gold, spawns a particle effect and, a frame later, hands itself back to
 * its tile.
 */
using UnityEngine;
using System.Collections;

public class gold : MonoBehaviour
{
    /// <summary>
    /// Stops the same pickup from counting twice; only Clear sets it back to false.
    /// </summary>
    bool                eat                     = false;
    public tile         t                       = null;
    public player       p                       = null;
    public GameObject   particleOrg             = null;
    tk2dSprite          sprite                  = null;

    public string eatSound;
    void Awake()
    {
        sprite = GetComponent<tk2dSprite>();
    }
    public void Clear()
    {
        t       = null;
        eat     = false;

    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if( eat == false && other.CompareTag("player"))
        {
            Eat();
        }
    }

    void Eat()
    {
        if( eat == false )
        {
            SoundManager.PlaySound("coin");
            PlayScene.s_playerData.gold.i++;

            StartCoroutine( EatAni() );
        }
        // Set even when already true, so any later trigger or Eat call is ignored.
        eat = true;
    }

    IEnumerator EatAni()
    {
        GameObject particle = Instantiate( particleOrg ) as GameObject;
        particle.transform.position = this.transform.position;
        particle.particleSystem.Play();
        particle.SetActive(true);

        if (!string.IsNullOrEmpty(eatSound))
        {
            SoundManager.PlaySound(eatSound);
        }

        // Waits one frame before calling back into the tile.
        yield return null;

        // t must still be assigned here, since Clear sets it to null.
        t.ClearGold();
    }
}
