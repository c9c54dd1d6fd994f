/*
 * Each frame places tr at range units from this object's local position, rotated rot degrees about
 * Z.
 */
using UnityEngine;

public class axis : MonoBehaviour {

	public Transform tr;
	public float rot;
	public float range = 0.5f;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		Vector3 pos = transform.localPosition;
		Vector3 loc = Vector3.up * range;

		tr.localPosition = pos + (Quaternion.Euler(0f,0f,rot) *loc);



	
	
	}
}
