// Stand-in for Unity's GameObject: a named node of the scene with a Transform, a layer, a tag,
// an active state and a list of components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true;
        internal bool dontDestroy;
        internal bool asset;    // a loaded prefab (Prefab.cs): outside the scene
        string objectTag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, null) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var t = new Transform();
            t.go = this;
            this.components.Add(t);
            EngineLoop.objects.Add(this);
            if (components != null) foreach (Type c in components) AddComponent(c);
        }

        // A copy made by Instantiate: no callbacks until the whole tree is copied.
        internal GameObject(GameObject original, Transform parent)
        {
            name = original.name;
            self = original.self;
            layer = original.layer;
            objectTag = original.objectTag;
            var t = new Transform();
            t.go = this;
            components.Add(t);
            t.parent_ = parent;
            if (parent != null) parent.children.Add(t);
            EngineLoop.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any int is stored as the layer here, while Unity accepts only layers 0 to 31 and logs an
        /// error for any other value.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is kept as the tag in this stub, while Unity throws for a tag that is not
        /// defined in its tag list.
        /// </summary>
        public string tag { get { return objectTag; } set { objectTag = value; } }

        public Camera camera { get { return GetComponent<Camera>(); } }

        public Collider collider { get { return GetComponent<Collider>(); } }

        public bool CompareTag(string tag) { return objectTag == tag; }

        public bool activeSelf { get { return self; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!self || destroyed || asset) return false;
                Transform p = transform.parent_;
                return p == null || p.go.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (self == value || destroyed) return;
            EngineLoop.ChangeActive(this, () => self = value);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            EngineLoop.Added(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }

        public T[] GetComponents<T>() { return Collect<T>(false, false, true); }

        public Component[] GetComponents(Type type) { return OfType(Collect<Component>(false, false, true), type); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = Collect<T>(true, false, includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (Component c in Collect<Component>(true, false, includeInactive))
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return Collect<T>(true, false, false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(true, false, includeInactive); }

        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            return OfType(Collect<Component>(true, false, includeInactive), type);
        }

        public T GetComponentInParent<T>()
        {
            T[] all = Collect<T>(false, true, false);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive) { return Collect<T>(false, true, includeInactive); }

        // Components of type T on this object and its children (depth first) or its parents.
        internal T[] Collect<T>(bool children, bool parents, bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, list, children, parents, includeInactive);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list, bool children, bool parents, bool includeInactive)
        {
            if (includeInactive || go.activeInHierarchy)
                foreach (Component c in go.components)
                    if (!c.destroyed && c is T t) list.Add(t);
            if (children)
                foreach (Transform child in go.transform.children.ToArray())
                    Collect(child.go, list, true, false, includeInactive);
            if (parents && go.transform.parent_ != null)
                Collect(go.transform.parent_.go, list, false, true, includeInactive);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!EngineLoop.Message(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }

        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!Broadcast(this, methodName, parameter) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        static bool Broadcast(GameObject go, string methodName, object parameter)
        {
            bool received = EngineLoop.Message(go, methodName, parameter);
            foreach (Transform child in go.transform.children.ToArray())
                received |= Broadcast(child.go, methodName, parameter);
            return received;
        }

        // Finds an active object by name, or by a path of names separated by '/'.
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in EngineLoop.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.go.name == parts[i]) { t = t.parent_; i--; }
                if (i < 0 && (!rooted || t == null)) return go;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// A tag that no object carries, defined or not, gives an empty array here, while Unity
        /// throws when the tag is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineLoop.objects.FindAll(go => !go.destroyed && go.activeInHierarchy && go.objectTag == tag).ToArray();
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            // Every type other than Cube gets a plain Collider here, so a Sphere has no
            // SphereCollider as it would in Unity.
            if (type == PrimitiveType.Cube) go.AddComponent<BoxCollider>();
            else go.AddComponent<Collider>();
            return go;
        }

        static Component[] OfType(Component[] all, Type type) { return Array.FindAll(all, type.IsInstanceOfType); }

        internal override void OnDestroyObject()
        {
            base.OnDestroyObject();
            EngineLoop.objects.Remove(this);
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public enum PrimitiveType { Sphere = 0, Cube = 3 }
}
