using UnityEngine;

public class testCamera : MonoBehaviour {
	public FollowCamera cam;
	public player p;
	// Use this for initialization
	void Start () {
		camera.pixelRect = new Rect(0, 0, 100, 100);
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 pos = p.transform.position;
		// The camera never drops below the FollowCamera height and follows the player only upward
		// or sideways.
		pos.y = Mathf.Max(pos.y, cam.transform.position.y);
		// A fixed z of -99 keeps this camera in front of the scene along the view axis.
		pos.z = -99;
		transform.position = pos;
	}
}
