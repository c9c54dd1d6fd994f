// Stands in for Unity's Camera (orthographic projection only) and Screen.
namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>
		/// This stub fixes the screen at 720 by 1280, unlike Unity, which reports the real display
		/// or window size.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	public sealed class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public RenderTexture targetTexture;
		Rect? rect;

		public Rect pixelRect
		{
			get { return rect ?? (targetTexture != null ? new Rect(0, 0, targetTexture.width, targetTexture.height) : new Rect(0, 0, Screen.width, Screen.height)); }
			set { rect = value; }
		}

		public float aspect { get { Rect r = pixelRect; return r.width / r.height; } }

		public static Camera main
		{
			get
			{
				foreach (GameObject g in Host.AllObjects)
					if (g.activeInHierarchy && g.tag == "MainCamera")
						foreach (Camera c in g.GetComponents<Camera>())
							if (c.enabled) return c;
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Rect r = pixelRect;
			Vector3 local = new Vector3(((p.x - r.x) / r.width * 2f - 1f) * orthographicSize * aspect, ((p.y - r.y) / r.height * 2f - 1f) * orthographicSize, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Rect r = pixelRect;
			return new Vector3(r.x + (l.x / (orthographicSize * aspect) + 1f) / 2f * r.width, r.y + (l.y / orthographicSize + 1f) / 2f * r.height, l.z);
		}
	}
}
