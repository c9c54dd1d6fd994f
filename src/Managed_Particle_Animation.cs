/*
 * Plays the attached particle system on start, polls each frame until no particles are alive, then
 * waits destoryDelayTime seconds and destroys its object.
 */
using UnityEngine;
using System.Collections;

public class Managed_Particle_Animation : MonoBehaviour {
	public float destoryDelayTime;
	void Start () {
		particleSystem.Play();
		StartCoroutine(CheckFinish());
	}
	IEnumerator CheckFinish()
	{
		while(particleSystem.IsAlive())
		{
			yield return null;
		}
		yield return new WaitForSeconds(destoryDelayTime);
		Destroy(gameObject);
		yield return null;
	}
	
}
