// Stand-in for the engine's (Unity's) Transform and RectTransform: hierarchy, sibling order and pose math.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }

        public Vector3 localEulerAngles
        {
            get => localRot.eulerAngles;
            set => localRot = Quaternion.Euler(value);
        }

        public Vector3 position
        {
            get => parentRef == null ? localPos : parentRef.TransformPoint(localPos);
            set => localPos = parentRef == null ? value : parentRef.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentRef == null ? localRot : parentRef.rotation * localRot;
            set => localRot = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScl;
                for (Transform p = parentRef; p != null; p = p.parentRef) s = Vector3.Scale(s, p.localScl);
                return s;
            }
        }

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 world = localPos + localRot * Vector3.Scale(localScl, p);
            return parentRef == null ? world : parentRef.TransformPoint(world);
        }

        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentRef != null) p = parentRef.InverseTransformPoint(p);
            Vector3 local = Quaternion.Inverse(localRot) * (p - localPos);
            return new Vector3(Div(local.x, localScl.x), Div(local.y, localScl.y), Div(local.z, localScl.z));
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 TransformVector(Vector3 v) => TransformPoint(v) - TransformPoint(Vector3.zero);
        public Vector3 InverseTransformVector(Vector3 v) => InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero);
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;




        public Transform parent
        {
            get => parentRef;
            set => SetParent(value, true);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentRef != null) t = t.parentRef;
                return t;
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        /// <summary>Moves under a new parent as its last child; with worldPositionStays the world pose is kept.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentRef && newParent != null) return;
            for (Transform p = newParent; p != null; p = p.parentRef)
                if (p == this) throw new InvalidOperationException("Cannot parent a transform under itself.");
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            EngineHost.Reparent(this, newParent);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            EngineHost.ActivationChanged(gameObject, wasActive);
        }

        internal void AttachChild(Transform child, int index)
        {
            child.parentRef = this;
            if (index < 0 || index > children.Count) children.Add(child);
            else children.Insert(index, child);
        }

        public int GetSiblingIndex()
        {
            if (parentRef != null) return parentRef.children.IndexOf(this);
            return EngineHost.RootIndex(gameObject);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> list = parentRef != null ? parentRef.children : null;
            if (list == null)
            {
                EngineHost.SetRootIndex(gameObject, index);
                return;
            }
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// <summary>A "/"-separated path of child names below this transform; inactive children count.</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in current.children)
                    if (c.name == part) { next = c; break; }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public bool IsChildOf(Transform other)
        {
            for (Transform t = this; t != null; t = t.parentRef)
                if (t == other) return true;
            return false;
        }

        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        /// <summary>This object and its descendants, depth first in sibling order.</summary>
        internal IEnumerable<GameObject> Walk()
        {
            yield return gameObject;
            foreach (Transform c in children.ToArray())
                foreach (GameObject go in c.Walk())
                    yield return go;
        }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 size = new Vector2(100, 100);
        Vector2 pivotValue = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// sizeDelta is taken here as the whole size of the rectangle, as rect and offsetMin show.
        /// In Unity that holds only when the anchors meet at one point, since sizeDelta is the size
        /// beyond the span between the anchors.
        /// </summary>
        public Vector2 sizeDelta { get => size; set => size = value; }
        public Vector2 pivot { get => pivotValue; set => pivotValue = value; }

        /// <summary>
        /// With no anchors in this stub, anchoredPosition is just the local x and y. In Unity it is
        /// the pivot's offset from the anchors' reference point, so the two differ whenever that
        /// point is not the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>The rectangle in local space, placed by the pivot.</summary>
        public Rect rect => new Rect(-pivotValue.x * size.x, -pivotValue.y * size.y, size.x, size.y);

        public Vector2 offsetMin
        {
            get => new Vector2(anchoredPosition.x - pivotValue.x * size.x, anchoredPosition.y - pivotValue.y * size.y);
            set
            {
                // Moves the lower-left corner and keeps the upper-right one where it is.
                Vector2 max = offsetMax;
                size = new Vector2(max.x - value.x, max.y - value.y);
                anchoredPosition = new Vector2(value.x + pivotValue.x * size.x, value.y + pivotValue.y * size.y);
            }
        }

        /// <summary>
        /// offsetMax can only be read here, unlike Unity's, which also has a setter.
        /// </summary>
        public Vector2 offsetMax =>
            new Vector2(anchoredPosition.x + (1 - pivotValue.x) * size.x, anchoredPosition.y + (1 - pivotValue.y) * size.y);

        internal void CopyLayout(RectTransform from)
        {
            size = from.size;
            pivotValue = from.pivotValue;
        }
    }
}
