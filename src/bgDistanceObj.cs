/*
 * Keeps a background tile at a stepped height: once the player rises past one and a half tile
 * lengths above it (scaled), it moves up two lengths.
 */
using UnityEngine;
using System.Collections;

public class bgDistanceObj : MonoBehaviour {
	player p;
	public float height;
	public float length = 30.7f;

	// Use this for initialization
	void Start () {
		p = GameObject.Find("player").GetComponent<player>();
		StartCoroutine(FitPos());

	}

	IEnumerator FitPos()
	{
		while(true)
		{
			if(p.transform.position.y > (height + length*1.5f)*transform.lossyScale.y)
			{
				height += length*2;
			}

			Vector3 pos = transform.localPosition;
			pos.y = height;
			pos.z = 0f;
			transform.localPosition = pos;

			yield return null;
		}
	}

	
	
}
