// Stands in for Unity's 2D physics: box colliders, trigger enter messages and point raycasts.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		internal abstract Vector2 Size { get; }

		internal void Box(out Vector2 c, out Vector2 h)
		{
			Vector3 p = transform.position, s = transform.lossyScale;
			c = new Vector2(p.x, p.y);
			h = new Vector2(Mathf.Abs(Size.x * s.x) / 2f, Mathf.Abs(Size.y * s.y) / 2f);
		}

		internal bool Contains(Vector2 p)
		{
			Vector2 c, h;
			Box(out c, out h);
			return Mathf.Abs(p.x - c.x) <= h.x && Mathf.Abs(p.y - c.y) <= h.y;
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);
		internal override Vector2 Size { get { return size; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public float distance { get; internal set; }
		public Vector2 point { get; internal set; }
	}

	public struct Ray2D
	{
		public Vector2 origin { get; set; }
		public Vector2 direction { get; set; }
		public Ray2D(Vector2 origin, Vector2 direction) { this.origin = origin; this.direction = direction; }
	}

	public static class Physics2D
	{
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		[ModuleInitializer]
		internal static void Hook()
		{
			Host.TriggerStep += Step;
			Host.Resetting += () => touching.Clear();
		}

		static List<Collider2D> Active()
		{
			List<Collider2D> l = new List<Collider2D>();
			foreach (GameObject g in Host.AllObjects)
				if (g.activeInHierarchy)
					foreach (Collider2D c in g.GetComponents<Collider2D>())
						if (c.enabled) l.Add(c);
			return l;
		}

		static void Step()
		{
			List<Collider2D> cs = Active();
			Vector2[] c = new Vector2[cs.Count], h = new Vector2[cs.Count];
			for (int i = 0; i < cs.Count; i++) cs[i].Box(out c[i], out h[i]);
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			List<(Collider2D, Collider2D)> enter = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < cs.Count; i++)
				for (int j = i + 1; j < cs.Count; j++)
				{
					Collider2D a = cs[i], b = cs[j];
					// Any two enabled colliders on different objects that overlap get
					// OnTriggerEnter2D, even when neither is a trigger and neither has a
					// Rigidbody2D. Unity requires both. No stay or exit messages are sent.
					if (a.gameObject == b.gameObject || Mathf.Abs(c[i].x - c[j].x) >= h[i].x + h[j].x || Mathf.Abs(c[i].y - c[j].y) >= h[i].y + h[j].y) continue;
					now.Add((a, b));
					if (!touching.Contains((a, b)) && !touching.Contains((b, a))) enter.Add((a, b));
				}
			touching = now;
			foreach (var (a, b) in enter) { Send(a, b); Send(b, a); }
		}

		static void Send(Collider2D to, Collider2D other)
		{
			foreach (Component c in to.gameObject.comps.ToArray()) Host.Call(c, "OnTriggerEnter2D", other, true);
		}

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			// The direction is ignored: only colliders holding the origin point are hit, all at
			// distance 0. Unity casts along the ray.
			foreach (Collider2D c in Active())
				if (c.Contains(origin)) hits.Add(new RaycastHit2D { collider = c, distance = 0f, point = origin });
			return hits.ToArray();
		}
	}
}
