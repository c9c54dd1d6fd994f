using UnityEngine;

public class background : MonoBehaviour {

	/// <summary>
	/// Follows the player's x, and y as well when moveY is set.
	/// </summary>
	public player p;
	public bool moveY;
	// Use this for initialization
	void Start () {
		p = GameObject.Find("player").GetComponent<player>();


	
	}
	
	// Update is called once per frame
	void Update () {

		Vector3 pos = transform.localPosition;
		pos.x = p.transform.localPosition.x;
		if(moveY) pos.y = p.transform.localPosition.y;
		transform.localPosition = pos;
	
	}
}
