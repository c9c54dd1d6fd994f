using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The title screen; play waits while one of the menu windows over it is open.
/// </summary>
public class title : MonoBehaviour {
	public List<GameObject> windows = new List<GameObject>();

	public bool IsAblePlay()
	{
		for(int i=0;i<windows.Count;i++)
		{
			if(windows[i].activeSelf) return false;
		}
		return true;
	}
}
