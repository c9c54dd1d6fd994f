/*
 * At Start, replaces the attached tk2dTextMesh's text with the Localizing text for cid.
 */
using UnityEngine;

public class tk2dLocalizingChanger : MonoBehaviour {
	public tk2dTextMesh tm;
	public string cid = string.Empty;

	public void Awake()
	{ 
		tm = GetComponent<tk2dTextMesh>();
	}

	public void Start () {
		if (tm != null) {
			tm.text = Localizing.instance.GetText (cid);
		}
	}
}
