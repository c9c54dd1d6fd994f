// Stands in for Unity's Component, Behaviour and MonoBehaviour (lifecycle messages and coroutines).
using System;
using System.Collections;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, live;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        internal virtual bool On => true;

        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
        /// <summary>
        /// An undefined tag just gives false in this stub, unlike Unity, which logs an error for a
        /// tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) => go.tag == tag;

        internal virtual void OnCloned() { }

        internal void Refresh()
        {
            if (destroyed || this is Transform) return;
            if (!go.activeInHierarchy) (this as MonoBehaviour)?.StopAll();
            if (go.activeInHierarchy && !awoken) { awoken = true; Host.Call(this, "Awake"); }
            bool on = !destroyed && go.activeInHierarchy && On;
            if (on != live) { live = on; Host.Call(this, on ? "OnEnable" : "OnDisable"); }
        }

        /// <summary>
        /// This stub calls only OnDisable on destroy and never OnDestroy, unlike Unity, which sends
        /// OnDestroy to a destroyed component.
        /// </summary>
        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (live) { live = false; Host.Call(this, "OnDisable"); }
            (this as MonoBehaviour)?.StopAll();
            if (!(this is Transform)) go.comps.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled { get => isEnabled; set { if (isEnabled != value) { isEnabled = value; Refresh(); } } }
        internal override bool On => isEnabled;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine, owner = this };
            Host.Step(c);
            if (!c.done) Host.routines.Add(c);
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in Host.routines) if (c.owner == this && c.routine == routine) c.done = true;
        }

        internal void StopAll()
        {
            foreach (var c in Host.routines) if ((object)c.owner == this) c.done = true;
        }
    }
}
