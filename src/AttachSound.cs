/*
 * Plays the named sound once when the object starts, and skips a null or empty name.
 */
using UnityEngine;

public class AttachSound: MonoBehaviour
{
	public string soundName;
	// Use this for initialization
	void Start () {
		if(string.IsNullOrEmpty(soundName) == false)
		{
			SoundManager.PlaySound(soundName);
		}
	}

}
