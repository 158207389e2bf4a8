// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour (Invoke and coroutines).
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Component, this class has no CompareTag, GetComponentInParent,
    /// BroadcastMessage or SendMessageUpwards.
    /// </summary>
    public class Component : Object
    {
        // Lifecycle state kept by the runtime (see Host.cs).
        internal bool awoken, started, enabledCalled;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;
        public override string name
        {
            get => gameObject != null ? gameObject.name : base.name;
            set { if (gameObject != null) gameObject.name = value; else base.name = value; }
        }
        public string tag { get => gameObject?.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public Component GetComponent(string type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);

        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);
    }

    /// <summary>
    /// Unity's Behaviour also has isActiveAndEnabled, but this one has only enabled.
    /// </summary>
    public class Behaviour : Component
    {
        internal bool enabledField = true;
        public bool enabled
        {
            get => enabledField;
            set
            {
                if (value == enabledField) return;
                enabledField = value;
                if (destroyed || gameObject == null || !awoken || !gameObject.activeInHierarchy) return;
                if (value) Runtime.Enable(this); else Runtime.Disable(this);
            }
        }
    }

    /// <summary>
    /// Unlike Unity's MonoBehaviour, this class has no StopCoroutine, StopAllCoroutines,
    /// CancelInvoke or IsInvoking, so a coroutine or Invoke cannot be called off through it.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public MonoBehaviour() { }

        public static void print(object message) => Debug.Log(message);

        public void Invoke(string methodName, float time) => Runtime.invokes.Add(new Runtime.Invocation(this, methodName, Time.time + time, 0f));
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Runtime.invokes.Add(new Runtime.Invocation(this, methodName, Time.time + time, repeatRate));

        public Coroutine StartCoroutine(IEnumerator routine) => Runtime.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Runtime.FindMethod(GetType(), methodName, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)Runtime.Call(this, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            return routine == null ? null : Runtime.StartCoroutine(this, routine, methodName);
        }
    }
}
