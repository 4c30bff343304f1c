// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine): component access, enabled state, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class Component : Object
    {
        [NonSerialized] internal GameObject go;

        internal override bool IsLive => !destroyed && go is not null;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        internal override string GetName() => go?.name ?? objName;
        internal override void SetName(string n) { if (go is not null) go.name = n; else objName = n; }
        public string tag { get => go?.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.CompareTag(t);

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(string type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>(false);

        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
    }

    public partial class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour b && IsLive && go.activeInHierarchy)
                {
                    if (value) Host.Activate(b); else Host.Deactivate(b, false);
                }
            }
        }
        public bool isActiveAndEnabled => IsLive && isEnabled && go.activeInHierarchy;
    }

    public partial class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, onEnabled;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var e = Host.CallMethod(this, methodName, value) as IEnumerator;
            return e == null ? null : Host.StartCoroutine(this, e);
        }
        public void StopCoroutine(Coroutine routine) => Host.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(IEnumerator routine) => Host.StopCoroutines(this, c => c.root == routine);
        public void StopAllCoroutines() => Host.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => Host.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.AddInvoke(this, methodName, time, repeatRate);
    }
}
