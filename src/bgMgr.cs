/*
 * Each frame activates every inactive background object whose start height the follow camera has
 * passed, first moving it to the camera's current x.
 */
using UnityEngine;

public class bgMgr : MonoBehaviour {

	[System.Serializable]
	public class bgCreeateObj
	{
		public float startDistance;
		public GameObject obj;
	};

	public bgCreeateObj[] bgObjList;
	GameObject follow;
	// Use this for initialization
	void Start () 
	{
		follow = GameObject.Find ("followCamera");
	}
	// Update is called once per frame
	void Update () {
		if(follow != null && bgObjList != null)
		{
			for(int i=0;i<bgObjList.Length;i++)
			{
				Vector2 followPos = follow.transform.position;
				// Objects that are already active are skipped, so each one is placed only once
				// while it stays active.
				if(!bgObjList[i].obj.activeSelf 
				   && bgObjList[i].startDistance < followPos.y)
				{
					Vector3 pos = bgObjList[i].obj.transform.position;
					pos.x = followPos.x;
					bgObjList[i].obj.transform.position = pos;
					bgObjList[i].obj.SetActive(true);
				}



			}
		}

	}
}
