using UnityEngine;

public class Enemy_Patten : MonoBehaviour {
	public SkeletonAnimation _ani;
	public bool right = true;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// The name is reapplied every frame, so changing right switches the walk direction
		// straight away.
		if(right)
		{
			_ani.animationName = "move_R";
		}
		else
		{
			_ani.animationName = "move_L";
		}
	
	}
}
