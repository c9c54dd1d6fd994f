/*
 * Parallax layer that moves by moveRate of the camera's displacement since Awake, and hops
 * 2·XRepeat sideways when it falls more than XRepeat behind the camera horizontally.
 */
using UnityEngine;

public class bgObject : MonoBehaviour 
{
	public GameObject follow;
	public Vector3 defaultPlayerPos;
	public Vector3 defaultPos;
	public float moveRate = 0.9f;
	public float XRepeat = 8;

	void Awake()
	{
		follow = GameObject.Find("followCamera");

		defaultPlayerPos = follow.transform.position;
		defaultPos = transform.position;

	}

	// Use this for initialization
	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{
		if(follow != null)
		{
			{
				Vector3 delta = follow.transform.position - defaultPlayerPos;
				transform.position = defaultPos+ delta*moveRate;
			}

		}
		// Distance Repeater
		if(XRepeat != 0)
		{
			Vector3 delta = follow.transform.position - transform.position;


			float deltaX = Mathf.Abs(delta.x);
			if(deltaX > XRepeat)
			{
				// Example: XRepeat 8, scale 1, camera 9 units to the right gives a +16 shift;
				// defaultPos shifts too, so the parallax formula keeps the jump on later frames.
				float repeatMove = Mathf.Sign(delta.x)*XRepeat*2f*transform.lossyScale.x;
				defaultPos.x += repeatMove;
				transform.Translate(repeatMove,0f,0f);
			}
		}
	}
}
