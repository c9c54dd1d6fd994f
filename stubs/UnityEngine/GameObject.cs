// Stands in for Unity's GameObject: activation, components, messages and Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true, keep;
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform { go = this };
            comps.Add(transform);
            Host.objects.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            HierarchyChanged();
        }

        internal void HierarchyChanged()
        {
            foreach (var c in comps.ToArray()) c.Refresh();
            foreach (var t in transform.children.ToArray()) t.gameObject.HierarchyChanged();
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            c.Refresh();
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) => comps.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();

        internal IEnumerable<GameObject> Tree(bool inactive)
        {
            if (!inactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var t in transform.children.ToArray())
                foreach (var g in t.gameObject.Tree(inactive)) yield return g;
        }
        public T GetComponentInChildren<T>() => Tree(false).SelectMany(g => g.comps).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps).OfType<T>().ToArray();

        public void SendMessage(string methodName, object value = null)
        {
            if (activeInHierarchy && !Message(methodName, value, value != null)) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal bool Message(string methodName, object value, bool hasArg)
        {
            bool any = false;
            foreach (var c in comps.ToArray()) any |= Host.Call(c, methodName, value, hasArg);
            return any;
        }

        /// <summary>
        /// This stub matches the whole name only, unlike Unity, which reads a name containing '/'
        /// as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Host.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (var t in transform.children.ToArray()) t.gameObject.DestroyNow();
            transform.parentT?.children.Remove(transform);
            Host.objects.Remove(this);
            foreach (var c in comps.ToArray()) c.DestroyNow();
            destroyed = true;
        }
    }
}
