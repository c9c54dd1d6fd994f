/*
 * Shows a result line: activates its own object, then sets the text.
 */
using UnityEngine;

public class ResultStateText : MonoBehaviour {
	public tk2dTextMesh org;

	public void Show(string text)
	{
		gameObject.SetActive(true);
		org.text = text;
	}
}
