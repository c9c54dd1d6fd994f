// Stands in for Unity's ParticleSystem (a run of `duration` seconds), Renderer, TrailRenderer, LineRenderer and QualitySettings.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public float duration = 1f;
		public bool playOnAwake = true;
		float since = -1f;

		void Awake() { if (playOnAwake) Play(); }

		public void Play() { since = Time.time; }
		public void Stop() { since = -1f; }
		/// <summary>
		/// No particles are simulated in this stub: IsAlive is true only while fewer than duration
		/// seconds of game time have passed since Play.
		/// </summary>
		public bool IsAlive() { return since >= 0f && Time.time - since < duration; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public sealed class TrailRenderer : Renderer
	{
		public float time = 5f;
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		internal override void OnCloned() { positions = (Vector3[])positions.Clone(); }
	}

	public static class QualitySettings
	{
		public static int vSyncCount = 1;
	}
}
