// Stand-in for Unity's Component: something attached to a GameObject, with shortcuts to the
// object's transform, components and messages.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        /// <summary>
        /// Null for a component not on a GameObject, which Unity never creates; then gameObject and
        /// transform give null, name falls back to the component's own, and tag and the
        /// GetComponent shortcuts throw NullReferenceException.
        /// </summary>
        internal GameObject go;

        public GameObject gameObject { get { return go; } }

        public Transform transform { get { return go?.transform; } }

        public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }

        public string tag { get { return go.tag; } set { go.tag = value; } }

        public Collider collider { get { return go.GetComponent<Collider>(); } }

        public Renderer renderer { get { return go.GetComponent<Renderer>(); } }

        public Animation animation { get { return go.GetComponent<Animation>(); } }

        public bool CompareTag(string tag) { return go.CompareTag(tag); }

        public T GetComponent<T>() { return go.GetComponent<T>(); }

        public Component GetComponent(Type type) { return go.GetComponent(type); }

        public Component GetComponent(string type) { return go.GetComponent(type); }

        public T[] GetComponents<T>() { return go.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }

        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

        public T[] GetComponentsInParent<T>(bool includeInactive) { return go.GetComponentsInParent<T>(includeInactive); }

        internal override void OnDestroyObject()
        {
            base.OnDestroyObject();
            go?.components.Remove(this);
        }
    }
}
