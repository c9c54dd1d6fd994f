// Stands in for Unity's AudioSource (plays silently, for its clip's length) and AudioListener.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;
		/// <summary>
		/// In this stub panLevel is only stored and changes nothing.
		/// </summary>
		public float panLevel = 1f;
		float since = -1f;

		void Awake() { if (playOnAwake && clip != null) Play(); }
		public void Play() { since = Time.realtimeSinceStartup; }
		public void Stop() { since = -1f; }

		public bool isPlaying
		{
			get { return since >= 0f && clip != null && (loop || Time.realtimeSinceStartup - since < clip.length); }
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume = 1f;

		[ModuleInitializer]
		internal static void Hook() { Host.Resetting += () => volume = 1f; }
	}
}
