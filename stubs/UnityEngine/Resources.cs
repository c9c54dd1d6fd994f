// Stands in for Unity's Resources folder: TextAsset and AudioClip loading.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public sealed class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			string b = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string name = Path.GetFileName(path);
			foreach (string ext in new[] { ".xml", ".txt" })
				if (File.Exists(b + ext)) return new TextAsset { name = name, text = File.ReadAllText(b + ext) };
			foreach (string ext in new[] { ".wav", ".ogg", ".mp3" })
				if (File.Exists(b + ext)) return new AudioClip { name = name, length = ext == ".wav" ? WavLength(File.ReadAllBytes(b + ext)) : 0f };
			return null;
		}

		public static void UnloadUnusedAssets() { }

		// Seconds of sound: the "data" chunk's size over the "fmt " chunk's bytes per second.
		static float WavLength(byte[] w)
		{
			int byteRate = 0;
			for (int i = 12; i + 8 <= w.Length; )
			{
				string id = Encoding.ASCII.GetString(w, i, 4);
				int size = BitConverter.ToInt32(w, i + 4);
				if (id == "fmt ") byteRate = BitConverter.ToInt32(w, i + 16);
				else if (id == "data") return byteRate > 0 ? (float)size / byteRate : 0f;
				i += 8 + size + (size & 1);
			}
			return 0f;
		}
	}
}
