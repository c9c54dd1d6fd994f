// Stands in for 2D Toolkit's tk2dSpriteFromTexture: ForceBuild makes the sprite show the texture.
using UnityEngine;

public class tk2dSpriteFromTexture : MonoBehaviour
{
	public Texture texture;
	public tk2dSpriteCollectionSize spriteCollectionSize = new tk2dSpriteCollectionSize();
	public Texture builtTexture;

	internal override void OnCloned()
	{
		spriteCollectionSize = new tk2dSpriteCollectionSize { pixelsPerMeter = spriteCollectionSize.pixelsPerMeter };
	}

	public void ForceBuild()
	{
		builtTexture = texture;
	}
}

public class tk2dSpriteCollectionSize
{
	public float pixelsPerMeter = 100f;
}
