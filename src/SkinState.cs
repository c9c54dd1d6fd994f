/*
 * Per-character data carried on each character prefab: sprites, movement style, background, cloud
 * and trail type indices, sound names, a value, and product and lotto identifiers.
 */
using UnityEngine;

public class SkinState : MonoBehaviour {
	public tk2dSprite image;
	public tk2dSprite dieImage;
	public GameObject attach;

	public enum MoveType {
		Normal,
		DirRotate,
		FreeRotate
	};

	public MoveType moveType;

	int m_idx;
	public int idx
	{ get { return m_idx; } set { m_idx = value; } }

	public int m_bgType;
	public int m_bgEffectType;

	public int m_cloudType;
	public int m_cloudEffectType;

	public int m_rainbowTrailType;

	public string m_move_sound;
	public string m_cloud_sound;

	public int value = 1000;

	/// <summary>
	/// Swaps to the death sprite only when one is assigned; without it the normal image stays
	/// visible.
	/// </summary>
	public void Die()
	{
		if(dieImage != null)
		{
			image.gameObject.SetActive(false);
			dieImage.gameObject.SetActive(true);
		}
	}

	public string m_productID;

	public int m_lottoType;
}
