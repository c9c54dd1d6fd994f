/*
 * Each frame, keeps the object near the line of p's Target, redraws its line renderer from the
 * negated local position of obj to zero, and destroys it once it falls over 8 units below p.
 */
using UnityEngine;

public class AttachEnemy : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		if (p.Target != null) {
			trail.time=1.5f/speed;
			int dir = p.Target.line - line;
			if (Mathf.Abs (dir) == 4) {
				float dis = Mathf.Sign (dir) * 5 * Map.lineRange;
				trail.time = 0;
				transform.Translate (dis, 0, 0);
				line = p.Target.line + (int)Mathf.Sign (dir);
			}
		}
		lineRender.SetPosition (0, -obj.transform.localPosition);
		lineRender.SetPosition (1, Vector3.zero);
		
		if (p.transform.position.y - transform.position.y > 8) {
			Destroy(gameObject);
		}
	}
	
	public player p;
	public int line;
	public GameObject obj;
	public LineRenderer lineRender;
	public TrailRenderer trail;
	public Animation ani;
	public float speed = 1;
}
