using UnityEngine;

public class Cover : MonoBehaviour {
	
	private tk2dSprite image;
	private float rate;
	// Use this for initialization
	void Start () {
		image = GetComponent<tk2dSprite>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Fades in over about a third of a second (rate grows by 3 per second), then loads the
		// "loading" scene.
		rate += Time.deltaTime*3f;
		
		if(rate >= 1f)
		{
			rate = 1f;
			Application.LoadLevel("loading");
		}
		Color tempColor = image.color;
		tempColor.a = rate;
		image.color = tempColor;
	}
}
