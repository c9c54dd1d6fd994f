// Stands in for 2D Toolkit's tk2dUITime: UI time that runs on while the game is paused.
using UnityEngine;

public static class tk2dUITime
{
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
