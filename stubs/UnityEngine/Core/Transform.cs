// Stand-in for UnityEngine.Transform and the Transform side of RectTransform (Unity engine): hierarchy and local/world pose.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new();
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            for (var t = p; t is not null; t = t.parentT)
                if (t == this) { Debug.LogError("Cannot make a transform a child of itself"); return; }
            Vector3 wp = position, wsc = lossyScale; Quaternion wr = rotation;
            bool was = go.activeInHierarchy;
            var oldRoot = root;
            parentT?.children.Remove(this);
            parentT = p;
            if (p is not null) p.children.Add(this);
            else go.sceneHandle = oldRoot.go.sceneHandle;
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var ps = p is null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(wsc.x, ps.x), Div(wsc.y, ps.y), Div(wsc.z, ps.z));
            }
            if (p is not null && p.go.isAsset && !go.isAsset) Host.MakeAsset(go);
            if (was != go.activeInHierarchy) Host.ActiveChanged(go, !was);
        }
        static float Div(float a, float b) => b == 0f ? a : a / b;

        // A GameObject given a RectTransform: the new transform takes this one's place, pose and children.
        internal Transform Replace(Transform t)
        {
            t.go = go; t.lp = lp; t.lr = lr; t.ls = ls;
            t.parentT = parentT;
            if (parentT is not null) parentT.children[parentT.children.IndexOf(this)] = t;
            foreach (var c in children) { c.parentT = t; t.children.Add(c); }
            children.Clear();
            destroyed = true;
            return t;
        }

        public Transform root { get { var t = this; while (t.parentT is not null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t is null) return null;
            }
            return t;
        }
        public void SetAsFirstSibling()
        {
            if (parentT is null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(0, this);
        }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Matrix4x4 localToWorldMatrix => parentT is null ? Matrix4x4.TRS(lp, lr, ls) : parentT.localToWorldMatrix * Matrix4x4.TRS(lp, lr, ls);
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 position
        {
            get => parentT is null ? lp : parentT.localToWorldMatrix.MultiplyPoint3x4(lp);
            set => localPosition = parentT is null ? value : parentT.worldToLocalMatrix.MultiplyPoint3x4(value);
        }
        public Quaternion rotation
        {
            get => parentT is null ? lr : parentT.rotation * lr;
            set => localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// This multiplies the local scales down the parent chain component by component and
        /// ignores rotation. Unity derives lossy scale from the rotated and scaled world matrix, so
        /// the two differ under rotated parents with non-uniform scale.
        /// </summary>
        public Vector3 lossyScale => parentT is null ? ls : Vector3.Scale(parentT.lossyScale, ls);

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public void Translate(Vector3 t) => position += TransformDirection(t);
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

        public void Rotate(float x, float y, float z) => localRotation = lr * Quaternion.Euler(x, y, z);
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d);
        }
    }

    public partial class RectTransform : Transform
    {
    }
}
