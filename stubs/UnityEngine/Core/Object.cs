// Stand-in for UnityEngine.Object (Unity engine): name, destroyed-object equality, Destroy, Instantiate (deep copy), Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class Object
    {
        [NonSerialized] static int nextId;
        [NonSerialized] internal int instanceId = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal string objName = "";

        public string name { get => GetName(); set => SetName(value ?? ""); }
        internal virtual string GetName() => objName;
        internal virtual void SetName(string n) => objName = n;

        internal virtual bool IsLive => !destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || !a.IsLive, bn = b is null || !b.IsLive;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o is not null && o.IsLive;
        public override bool Equals(object o) => o is Object x ? this == x : o == null && !IsLive;
        public override int GetHashCode() => instanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj is null) return;
            Host.DestroyLater(obj, t);
        }
        public static void DestroyImmediate(Object obj) => Host.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (g is null) return;
            // For a child object this marks its root instead, while Unity applies
            // DontDestroyOnLoad only to root objects and warns for a child.
            g.transform.root.gameObject.sceneHandle = Host.DontDestroyScene.handle;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);
        public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);
        public static Object FindObjectOfType(Type type, bool includeInactive) => Found(type, includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Found(typeof(T), false).Cast<T>().ToArray();
        // The array is of the asked type, as Unity's is, so callers may cast it to T[].
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Found(type, false).ToArray();
            var typed = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, typed, found.Length);
            return typed;
        }

        /// <summary>
        /// Only GameObjects in Host.AllGameObjects and their components are searched, while Unity's
        /// FindObjectsOfType also returns loaded assets such as ScriptableObjects.
        /// </summary>
        static IEnumerable<Object> Found(Type type, bool includeInactive)
        {
            foreach (var g in Host.AllGameObjects)
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.comps.ToArray())
                    if (type.IsInstanceOfType(c) && c.IsLive) yield return c;
            }
        }

        // Instantiate: deep copy of a GameObject tree (or of a plain asset) with reference remapping.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, true, position, rotation);

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null)
            {
                var copy = (Object)New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var pairs = new List<(Component, Component)>();
            GameObject root;
            using (Host.Defer())
            {
                root = CopyTree(src, map, pairs);
                foreach (var (a, b) in pairs) CopyFields(a, b, map, 0);
                root.name = src.name + "(Clone)";
                Transform t = root.transform, st = src.transform;
                t.localScale = st.localScale;
                if (pos.HasValue) { if (parent != null) t.SetParent(parent, false); t.position = pos.Value; t.rotation = rot.Value; }
                else if (parent != null && !worldStays) { t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.SetParent(parent, false); }
                else { t.position = st.position; t.rotation = st.rotation; if (parent != null) t.SetParent(parent, true); }
                if (root.activeInHierarchy) Host.ActiveChanged(root, true);
            }
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name, src.transform.GetType(), true);
            map[src] = g;
            g.tag = src.tag; g.layer = src.layer; g.selfActive = src.selfActive;
            map[src.transform] = g.transform;
            pairs.Add((src.transform, g.transform));
            foreach (var c in src.comps)
            {
                if (c is Transform) continue;
                var nc = (Component)New(c.GetType());
                nc.go = g; g.comps.Add(nc);
                map[c] = nc;
                pairs.Add((c, nc));
            }
            foreach (Transform child in src.transform.children)
            {
                var cg = CopyTree(child.gameObject, map, pairs);
                var ct = cg.transform;
                ct.parentT = g.transform; g.transform.children.Add(ct);
                ct.localPosition = child.localPosition; ct.localRotation = child.localRotation; ct.localScale = child.localScale;
            }
            return g;
        }

        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new();
        static readonly Assembly engineAsm = typeof(Object).Assembly;

        // Types Unity serializes: primitives, enums, strings, Objects, engine types (not coroutines or other yield instructions), [Serializable] classes/structs, 1-D arrays and List<T> of those.
        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || typeof(YieldInstruction).IsAssignableFrom(t)) return false;
            var e = t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
            if (e != null) return !e.IsArray && !IsList(e) && Serializable(e);
            if (t.Assembly == engineAsm) return true;
            return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && t.Namespace?.StartsWith("System") != true;
        }
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        // Serialized fields as Unity picks them: engine types keep all their state (except [NonSerialized]);
        // script types: public or [SerializeField]; never static, readonly, [NonSerialized] or of a type Unity does not serialize.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var fs)) return fs;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    bool engine = t.Assembly == engineAsm;
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.IsLiteral || !Serializable(f.FieldType)) continue;
                        if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                        list.Add(f);
                    }
                }
                return fieldCache[type] = list.ToArray();
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (var f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
            if (to is MonoBehaviour) FillNulls(to, 0);
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v is null) return null;
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
            var t = v.GetType();
            // Past depth 10 the copy shares the same reference as the original, while Unity's
            // serializer stops at its depth limit of 10 and copies nothing deeper.
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 10 || t.IsValueType && t.Assembly == engineAsm) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (IsList(t))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            var n = t.IsValueType ? v : New(t);
            CopyFields(v, n, map, depth + 1);
            return n;
        }

        // Unity's serializer leaves no serialized string, array, list or plain serializable object of a script null.
        internal static void FillNulls(object o, int depth)
        {
            if (depth > 7) return;
            foreach (var f in SerializedFields(o.GetType()))
            {
                var ft = f.FieldType;
                if (f.DeclaringType.Assembly == engineAsm || ft.IsValueType || typeof(Object).IsAssignableFrom(ft)) continue;
                var v = f.GetValue(o);
                if (v == null)
                {
                    v = ft == typeof(string) ? "" : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : New(ft);
                    f.SetValue(o, v);
                }
                if (v is not string && v is not IList) FillNulls(v, depth + 1);
            }
        }
    }
}
