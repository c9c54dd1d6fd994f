/*
 * Base type whose Play does nothing; subclasses override it to start a named animation.
 */
using UnityEngine;

public class ManagedAnimation : MonoBehaviour {
	public virtual void Play(string name)
	{
		
	}
}
