// Stands in for Unity's Object and ScriptableObject: names, Instantiate, Destroy, DontDestroyOnLoad, FindObjectOfType and the "destroyed equals null" comparison.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName = "";
        public virtual string name { get => objName; set => objName = value; }

        static bool Dead(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal virtual void DestroyNow() { destroyed = true; }

        public static void Destroy(Object obj)
        {
            if (!Dead(obj)) Host.destroys.Add(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            // Unity ignores and warns about a GameObject that is not a root, but here the root of
            // its hierarchy is kept instead.
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in Host.AllObjects)
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) return go;
                var c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public static Object Instantiate(Object original)
        {
            if (original is Component c) return Clone(c.gameObject).comps[c.gameObject.comps.IndexOf(c)];
            if (original is GameObject g) return Clone(g);
            // Unity names any instantiated object with "(Clone)" added. Here the name is copied
            // unchanged, and reference fields are shared shallowly.
            var copy = (Object)original.MemberwiseClone();
            copy.destroyed = false;
            return copy;
        }

        static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = Copy(original, null, map);
            root.name = original.name + "(Clone)";
            root.transform.localPosition = original.transform.position;
            root.transform.localRotation = original.transform.rotation;
            foreach (var pair in map)
                if (pair.Value is Component comp && !(comp is Transform)) Remap(comp, map);
            root.HierarchyChanged();
            return root;
        }

        static GameObject Copy(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag };
            go.active = src.activeSelf;
            map[src] = go;
            var t = go.transform;
            map[src.transform] = t;
            t.parentT = parent;
            parent?.children.Add(t);
            t.localPos = src.transform.localPos; t.localRot = src.transform.localRot; t.localScale = src.transform.localScale;
            foreach (var c in src.comps)
            {
                if (c is Transform) continue;
                // MemberwiseClone copies every field, private and non-serialized ones included.
                // Unity copies only serialized fields, so the others start at their default or
                // initializer values.
                var cc = (Component)c.MemberwiseClone();
                cc.go = go; cc.awoken = cc.started = cc.live = false;
                go.comps.Add(cc);
                map[c] = cc;
            }
            foreach (var child in src.transform.children) Copy(child.gameObject, t, map);
            return go;
        }

        static object Map(object v, Dictionary<object, object> map) => v != null && map.TryGetValue(v, out var m) ? m : v;

        static void Remap(Component c, Dictionary<object, object> map)
        {
            for (var type = c.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
            {
                if (type == typeof(Behaviour) || type == typeof(MonoBehaviour)) continue;
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(c);
                    if (v is Array a)
                    {
                        var n = (Array)a.Clone();
                        for (int i = 0; i < n.Length; i++) n.SetValue(Map(n.GetValue(i), map), i);
                        f.SetValue(c, n);
                    }
                    else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var n = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var e in l) n.Add(Map(e, map));
                        f.SetValue(c, n);
                    }
                    else if (v is Object) f.SetValue(c, Map(v, map));
                }
            }
            c.OnCloned();
        }
    }

    public class ScriptableObject : Object { }
}
