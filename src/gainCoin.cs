/*
 * Shows the gold gained in its window: 25 shows as "+25".
 */
using UnityEngine;

public class gainCoin : MonoBehaviour {
	public tk2dTextMesh goldText;

	public void Show(int gold)
	{
		gameObject.SetActive(true);
		goldText.text = "+" + gold;
	}
}
