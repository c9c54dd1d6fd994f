using UnityEngine;

public class Meteo_Patten : MonoBehaviour {
	public player p;
	public TrailRenderer trail;
	public Meteo_Warning warning;
	public int speed = 10;
	public float trailTime = 1.2f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Falls speed units per second along its local y.
		transform.Translate(0, -Time.deltaTime*speed, 0);
		trail.time = trailTime;
		// Wraps horizontally to stay within 10 units of the player. The trail time is zeroed for
		// that frame so the jump leaves no streak.
		if(transform.position.x - p.transform.position.x < -10)
		{
			trail.time = 0f;
			transform.Translate(20, 0, 0);
		}
		if(transform.position.x - p.transform.position.x > 10)
		{
			trail.time = 0f;
			transform.Translate(-20, 0, 0);
		}
		// Once 10 units below the player, the meteor and its warning are removed.
		if(p.transform.position.y - transform.position.y > 10)
		{
			warning.Hide();
			GameObject.Destroy(gameObject);
		}
	}
}
