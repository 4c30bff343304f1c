// Stand-in for UnityEngine.GameObject (Unity engine): components, active state, tags, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed partial class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> comps = new();
        [NonSerialized] internal bool selfActive = true, isAsset;
        [NonSerialized] internal int sceneHandle;
        [NonSerialized] Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, typeof(Transform), true) { }
        internal GameObject(string name, Type transformType, bool _)
        {
            this.name = name;
            tr = (Transform)New(transformType);
            tr.go = this;
            comps.Add(tr);
            Host.Register(this);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is stored as a tag here, while Unity throws when the tag is not defined in
        /// the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => selfActive && !isAsset && !destroyed && (tr.parentT is null || tr.parentT.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            bool was = activeInHierarchy;
            selfActive = value;
            if (was != activeInHierarchy) Host.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && tr.GetType() == typeof(Transform))
            {
                tr = tr.Replace(new RectTransform());
                comps[0] = tr;
                return tr;
            }
            if (typeof(Transform).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("Cannot add component of type " + type.Name + " to " + name);
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) == null && !rc.m_Type0.IsAbstract) AddComponent(rc.m_Type0);
            var c = (Component)New(type);
            if (c is MonoBehaviour) FillNulls(c, 0);
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour b && activeInHierarchy) Host.Activate(b);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => comps.FirstOrDefault(c => type.IsInstanceOfType(c) && c.IsLive);
        public Component GetComponent(string type) => comps.FirstOrDefault(c => c.GetType().Name == type && c.IsLive);
        public T[] GetComponents<T>() => comps.Where(c => c is T && c.IsLive).Cast<T>().ToArray();

        IEnumerable<GameObject> Below(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in tr.children.ToArray())
                foreach (var g in ch.gameObject.Below(includeInactive)) yield return g;
        }
        IEnumerable<GameObject> Above(bool includeInactive)
        {
            for (var t = tr; t is not null; t = t.parentT)
                if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => Below(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Below(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false) => Above(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => Above(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

        public static GameObject Find(string name)
        {
            var parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            foreach (var g in Host.AllGameObjects)
            {
                if (!g.activeInHierarchy || g.name != parts[^1]) continue;
                var t = g.tr;
                int i = parts.Length - 2;
                for (; i >= 0 && parts[i].Length > 0; i--)
                {
                    t = t.parentT;
                    if (t is null || t.name != parts[i]) break;
                }
                if (i >= 0 && parts[i].Length > 0) continue;
                if (rooted && t.parentT is not null) continue;
                return g;
            }
            return null;
        }
        /// <summary>
        /// Any tag string is matched here, while Unity throws for a tag that is not defined in the
        /// tag manager.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.AllGameObjects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            if (activeInHierarchy)
                foreach (var c in comps.ToArray())
                    if (c is MonoBehaviour b && b.IsLive) any |= Host.CallMessage(b, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
