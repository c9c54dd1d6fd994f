/*
 * Lays out a row of 20 marker copies under lineAxis at x = -5 to 4.5 in 0.5 steps, then keeps this
 * marker at a height that steps by 100 as the player climbs and shows that height as text.
 */
using UnityEngine;
using System.Collections;

public class distance : MonoBehaviour {

	public FollowCamera camera;
	public player p;
	public tk2dTextMesh textKM;

	public int height=50;
	public Transform lineAxis;
	public GameObject lineOrg;
	// Use this for initialization
	void Start () {

		for(int i=0;i<20;i++)
		{
			GameObject obj = Instantiate(lineOrg) as GameObject;
			obj.transform.parent = lineAxis;
			obj.transform.localPosition = new Vector3((i-10)*0.5f,0,0);
			obj.SetActive(true);

		}

		StartCoroutine(FitPos());
	
	}


	IEnumerator FitPos()
	{
		while(true)
		{
			// Once the player is more than 50 above the mark it moves up 100, e.g. 50 becomes 150
			// after y passes 100.
			if(p.transform.localPosition.y > height+50)
			{
				height +=100;
			}

			Vector3 pos = camera.transform.localPosition;
			pos.y = height;
			pos.z = 0;
			transform.localPosition = pos;

			textKM.text = height +"";

			yield return null;
		}
	}
}
