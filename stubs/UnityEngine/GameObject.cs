// Stand-in for the Unity engine (UnityEngine): GameObject, a named node that holds components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool keepOnLoad;
        readonly Transform trans;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            trans = new Transform { gameObject = this };
            components.Add(trans);
            Runtime.objects.Add(this);
        }

        public Transform transform => trans;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity rejects a tag that is not defined in
        /// the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => activeSelfField && (trans.parent == null || trans.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (destroyed || value == activeSelfField) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            bool now = activeInHierarchy;
            if (!was && now) Runtime.Activate(this);
            else if (was && !now) Runtime.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) { Debug.LogError("Can't add component 'Transform' to " + name + " because such a component is already added to the game object!"); return null; }
            // Unlike Unity, RequireComponent attributes on the type are not honoured, so no
            // required components are added alongside the new one.
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy) Runtime.Activate(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents<T>());
            foreach (var child in go.trans.children.ToArray()) Collect(child.gameObject, includeInactive, list);
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (destroyed || !activeInHierarchy) return;
            bool received = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) received |= Runtime.CallByName(mb, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Active objects only; "a/b" walks from a root object through its children.
        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var go in Runtime.objects.ToArray())
                {
                    if (go.destroyed || go.trans.parent != null || go.name != parts[0]) continue;
                    var t = go.trans.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Runtime.objects.FirstOrDefault(go => !go.destroyed && go.name == name && go.activeInHierarchy);
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Runtime.objects.Where(go => !go.destroyed && go.tag == tag && go.activeInHierarchy).ToArray();
    }
}
