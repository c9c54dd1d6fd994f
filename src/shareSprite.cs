using UnityEngine;

/// <summary>
/// Sets the share button sprite on start.
/// </summary>
public class shareSprite : MonoBehaviour {

	tk2dSprite sprite;

	// Use this for initialization
	void Start () {
	
		sprite = GetComponent<tk2dSprite>();
		sprite.SetSprite("bt_share_android");
	}
}
