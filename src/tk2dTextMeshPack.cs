/*
 * Keeps this object's text mesh and all child text meshes, inactive ones included, showing one
 * string. Awake collects the meshes and Start applies the inspector text.
 */
using UnityEngine;

public class tk2dTextMeshPack : MonoBehaviour {
	tk2dTextMesh tm;
	tk2dTextMesh[] tm_children;
	public string text = string.Empty;

	public void Awake()
	{ 
		tm = GetComponent<tk2dTextMesh>();
		// The result includes this object's own mesh, so SetText writes to it twice.
		tm_children = GetComponentsInChildren<tk2dTextMesh>(true);
	}

	// Use this for initialization
	public void Start () {
		SetText (text);
	}
	
	public void SetText (string text) {
		this.text = text;
		if (tm != null) {
			tm.text = text;
		}

		if (tm_children != null) {
			for (int i = 0; i < tm_children.Length; i++) {
				tm_children [i].text = text;
			}
		}
	}
}
