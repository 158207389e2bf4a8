// Stand-in for the Unity engine (UnityEngine): Object, the base of every engine object, with
// Instantiate (hierarchy copy), Destroy, DontDestroyOnLoad and FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string objName = "";
        internal bool destroyed;

        public virtual string name { get => objName; set => objName = value; }
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && IsNull(this));
        public override int GetHashCode() => id;

        static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        // Destroy is deferred to the end of the frame (or until the delay has passed).
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Runtime.QueueDestroy(obj, Time.time + Math.Max(0f, t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in Runtime.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }

        public static Object Instantiate(Object original) => Clone(original, null, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation, null);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, null, null, parent);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, position, rotation, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, null, null, parent);

        static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // An asset (material, clip, ...): a shallow copy with its own identity.
                var copy = (Object)original.MemberwiseClone();
                // MemberwiseClone copies field references, so a cloned Material shares its
                // property dictionaries with the original and a SetColor on either changes both;
                // Unity's copy is independent.
                copy.id = ++nextId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(src, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            if (parent != null) root.transform.LinkParent(parent);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            // Awake/OnEnable run on the copies once every field is in place.
            if (root.activeInHierarchy) Runtime.Activate(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.activeSelfField = src.activeSelf;
            map[src] = go;
            Transform st = src.transform, t = go.transform;
            map[st] = t;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (nc is Behaviour b) b.enabledField = ((Behaviour)c).enabledField;
                nc.gameObject = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            for (int i = 0; i < st.childCount; i++)
            {
                var child = CopyTree(st.GetChild(i).gameObject, map);
                child.transform.LinkParent(t);
            }
            return go;
        }

        // Scripts copy their public and [SerializeField] fields; engine components copy all fields.
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool script = src is MonoBehaviour;
            for (Type type = src.GetType(); type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (script && !IsSerialized(f)) continue;
                    if (script && !Serializable(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, script));
                }
            }
        }

        static bool IsSerialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)));

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == "UnityEngine") || t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, bool script)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, script), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map, script));
                return nl;
            }
            if (script && t.IsSerializable && !(v is Delegate))
            {
                // A [Serializable] class is copied by value, as the engine's serializer does.
                object copy = RuntimeHelpers.GetUninitializedObject(t);
                for (Type ty = t; ty != null && ty != typeof(object); ty = ty.BaseType)
                    foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, IsSerialized(f) && Serializable(f.FieldType) ? CopyValue(f.GetValue(v), map, script) : f.GetValue(v));
                return copy;
            }
            return v;
        }
    }
}
