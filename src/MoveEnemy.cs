/*
 * Moves the enemy sideways at a random speed and wraps it 20 units when it strays over 10 from p
 * in x. Once it falls over 10 below p, it is deactivated and pushed onto map's pool.
 */
using UnityEngine;

public class MoveEnemy : MonoBehaviour
{
	// Use this for initialization
	void Awake()
	{
		trans = transform;
	}
	
	void Start ()
	{
		transform.GetChild (0).animation.enabled = false;
		setSpeed();
	}
	
	public void setSpeed()
	{
		// The integer Range(0,2) gives 0 or 1, so the sign is -1 or +1 and the magnitude is 1 to
		// 3. For example, 0 gives a leftward speed, so right is false.
		patternSpeed = new Vector2 ((Random.Range (0, 2) * 2 - 1) * Random.Range (1f, 3), 0);
		Enemy_Patten enemyPattern = transform.GetChild (0).GetComponent<Enemy_Patten> ();
		
		if (patternSpeed.x > 0) {
			enemyPattern.right = true;
		} else {
			enemyPattern.right = false;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		trans.Translate (Time.deltaTime * patternSpeed);
		
		trail.time=trailTime;
		// Zeroing the trail time hides the 20-unit jump. The next frame restores it to trailTime.
		if (trans.position.x - p.transform.position.x < -10) {
			trail.time=0;
			trans.Translate(20,0,0);
		}
		if (trans.position.x - p.transform.position.x > 10) {
			trail.time=0;
			trans.Translate(-20,0,0);
		}
		
		if (p.transform.position.y - trans.position.y > 10) {
			trail.time=0;
			gameObject.SetActive(false);
			trans.parent=map.poolRoot;
			map.moveEnemyPoolList.Push(this);
		}
		
		
		
	}
	
	public player p;
	public int line;
	public TrailRenderer trail;
	public Map map;
	private Vector2 patternSpeed;
	private Transform trans;
	public float trailTime = 1.5f;
}
