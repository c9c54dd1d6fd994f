using UnityEngine;
using System.IO;

public static class CustumSkin {
	/// <summary>
	/// The custom character's picture saved under persistentDataPath, or null when there is none.
	/// </summary>
	public static Texture2D GetTexture(string fileName)
	{
		if(string.IsNullOrEmpty(fileName)) return null;
		string path = Application.persistentDataPath + "/" + fileName;
		if(!File.Exists(path)) return null;
		Texture2D tex = new Texture2D(2, 2);
		tex.LoadImage(File.ReadAllBytes(path));
		return tex;
	}
}
