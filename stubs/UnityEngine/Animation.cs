// Stands in for Unity's legacy animation: Keyframe, AnimationCurve, AnimationClip, AnimationState and Animation.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public sealed class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}

		/// <summary>
		/// This stub interpolates linearly between neighbouring keys, unlike Unity, which shapes
		/// each segment with the keys' tangents. Only straight-line curves, such as those from
		/// Linear, give the same values. For keys (0,0) and (2,10), t = 0.5 gives 0 + 10 * 0.5 / 2
		/// = 2.5.
		/// </summary>
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0f;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (t < keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					return a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time);
				}
			return keys[keys.Length - 1].value;
		}
	}

	public sealed class AnimationClip : Object
	{
		public bool legacy;
		internal readonly List<(string path, Type type, string prop, AnimationCurve curve)> curves = new List<(string, Type, string, AnimationCurve)>();

		public float length { get { return curves.Select(c => c.curve.keys.Length > 0 ? c.curve.keys[c.curve.keys.Length - 1].time : 0f).DefaultIfEmpty(0f).Max(); } }

		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			curves.RemoveAll(c => c.path == relativePath && c.type == type && c.prop == propertyName);
			if (curve != null) curves.Add((relativePath, type, propertyName, curve));
		}
	}

	public sealed class AnimationState
	{
		internal bool playing;
		public string name { get; private set; }
		public AnimationClip clip { get; private set; }
		public float speed = 1f;
		public float time;
		public float length { get { return clip.length; } }

		internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; }
	}

	public sealed class Animation : Behaviour
	{
		Dictionary<string, AnimationState> S = new Dictionary<string, AnimationState>();

		internal override void OnCloned() { S = S.Values.ToDictionary(s => s.name, s => new AnimationState(s.name, s.clip)); }

		public AnimationState this[string name] { get { AnimationState s; return S.TryGetValue(name, out s) ? s : null; } }

		public bool isPlaying { get { return S.Values.Any(s => s.playing); } }

		public void AddClip(AnimationClip clip, string newName) { S[newName] = new AnimationState(newName, clip); }

		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState o in S.Values)
				if (o != s && o.playing) { o.playing = false; o.time = 0f; }
			s.playing = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in S.Values) { s.playing = false; s.time = 0f; }
		}

		public void Rewind()
		{
			foreach (AnimationState s in S.Values) s.time = 0f;
		}

		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.playing; }

		[ModuleInitializer]
		internal static void Hook()
		{
			Host.AnimationStep += () =>
			{
				foreach (GameObject g in Host.AllObjects)
					if (g.activeInHierarchy)
						foreach (Animation a in g.GetComponents<Animation>())
							if (a.enabled) a.Step(Time.deltaTime);
			};
		}

		void Step(float dt)
		{
			foreach (AnimationState s in S.Values.ToArray())
			{
				if (!s.playing) continue;
				s.time += dt * s.speed;
				float len = s.clip.length;
				if (s.time < len) { Sample(s.clip, s.time); continue; }
				Sample(s.clip, len);
				s.playing = false;
				s.time = 0f;
			}
		}

		void Sample(AnimationClip c, float t)
		{
			foreach (var b in c.curves)
			{
				Component target = Find(b.path, b.type);
				if (target != null) Write(target, b.prop, b.curve.Evaluate(t));
			}
		}

		Component Find(string path, Type type)
		{
			Transform t = transform;
			if (!string.IsNullOrEmpty(path))
				foreach (string part in path.Split('/'))
				{
					Transform next = null;
					for (int i = 0; i < t.childCount && next == null; i++)
						if (t.GetChild(i).name == part) next = t.GetChild(i);
					if (next == null) return null;
					t = next;
				}
			if (type.IsInstanceOfType(t)) return t;
			return t.gameObject.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType);
		}

		// "rate" sets a float field or property; "localPosition.y" (or Unity's "m_LocalPosition.y") one part of a vector.
		static void Write(object target, string prop, float v)
		{
			if (prop.StartsWith("m_")) prop = char.ToLowerInvariant(prop[2]) + prop.Substring(3);
			int dot = prop.IndexOf('.');
			if (dot < 0) { Set(target, prop, v); return; }
			object inner = Get(target, prop.Substring(0, dot));
			if (inner == null) return;
			Set(inner, prop.Substring(dot + 1), v);
			Set(target, prop.Substring(0, dot), inner);
		}

		const BindingFlags F = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		static object Get(object o, string name)
		{
			FieldInfo f = o.GetType().GetField(name, F);
			if (f != null) return f.GetValue(o);
			PropertyInfo p = o.GetType().GetProperty(name, F);
			return p != null ? p.GetValue(o) : null;
		}

		static void Set(object o, string name, object v)
		{
			FieldInfo f = o.GetType().GetField(name, F);
			if (f != null) { f.SetValue(o, v); return; }
			PropertyInfo p = o.GetType().GetProperty(name, F);
			if (p != null) p.SetValue(o, v);
		}
	}
}
