// Stand-in for the Unity engine: the transform hierarchy (position, rotation and scale, local and world).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parentTransform != null) t = t.parentTransform; return t; } }
        public int childCount { get { return children.Count; } }
        public bool hasChanged { get; set; }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; hasChanged = true; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; hasChanged = true; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; hasChanged = true; } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localRot * Vector3.Scale(localScl, p) + localPos;
            return parentTransform == null ? local : parentTransform.TransformPoint(local);
        }

        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRot) * (local - localPos);
            return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
        }


        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (!destroyed && !owner.destroyed) root.gameObject.UpdateActivation();
        }

        public void Rotate(Vector3 eulers) { localRotation = localRot * Quaternion.Euler(eulers); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 axis, float angle) { localRotation = localRot * Quaternion.AngleAxis(angle, axis); }

        public Transform GetChild(int index) { return children[index]; }
        public int GetSiblingIndex() { return parentTransform == null ? 0 : parentTransform.children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null) return;
            List<Transform> list = parentTransform.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        // A path of child names separated by '/'.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = part == ".." ? t.parentTransform : t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }



        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// These four anchor and offset values are independent stored fields here, unlike Unity,
        /// where offsetMin and offsetMax are derived from the anchors, anchoredPosition and
        /// sizeDelta.
        /// </summary>
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Vector2 pivot { get; set; }
        /// <summary>
        /// The size is just sizeDelta, with anchors and parent size ignored, unlike Unity, which
        /// adds the anchor span of the parent's rect: sizeDelta (10, 20) with pivot (0.5, 0.5)
        /// gives a rect at (-5, -10) of size 10 by 20.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
    }
}
