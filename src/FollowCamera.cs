/*
 * Each frame, unless stop is set, eases the camera toward a point that sits move units above the
 * target, and never lets it go down.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour
{
	public player Target;
	public bool stop;
	public float speed = 10f;
	public float move = 3f;
	public float MoveRate = 0.01f;
	public float HealRate = 0.2f;
	
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(stop == false)
		{
			Vector3 target = Target.transform.localPosition;
			target.y += move;
			if(target.x != transform.localPosition.x || target.y != transform.localPosition.y)
			{
				// The lerp fraction is speed*deltaTime, so at 10 and 60 fps about a sixth of the
				// gap closes each frame. Vector2.Lerp drops z, so z is set to -99 afterwards.
				Vector3 next = Vector2.Lerp(transform.localPosition, target, speed * Time.deltaTime);
				next.z = -99f;
				
				// Clamping to the current y lets the camera only rise.
				next.y = Mathf.Max(next.y, transform.localPosition.y);
				transform.localPosition = next;
			}
		}
	}
}
