using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The title screen; play waits while one of the menu windows over it is open. The new marks
/// show while the achievements or the collection have something new.
/// </summary>
public class title : MonoBehaviour {
	public List<GameObject> windows = new List<GameObject>();
	public Achive achive;
	public Collection collection;
	public GameObject achiveNew;
	public GameObject collectionNew;

	void Update()
	{
		achiveNew.SetActive(achive.IsNew());
		collectionNew.SetActive(collection.IsNew());
	}

	public bool IsAblePlay()
	{
		for(int i=0;i<windows.Count;i++)
		{
			if(windows[i].activeSelf) return false;
		}
		return true;
	}
}
