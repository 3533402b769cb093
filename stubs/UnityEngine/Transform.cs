// Stand-in for the Unity engine's Transform and RectTransform (UnityEngine): position, rotation and scale
// in a parent hierarchy. A RectTransform's position is in screen pixels under an overlay canvas at the origin.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Position, rotation and scale of an object, and its place in the hierarchy.</summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>The parent, or null at the root.</summary>
        public Transform parent
        {
            get { return this.parentTransform; }
        }

        /// <summary>World position.</summary>
        public Vector3 position
        {
            get { return this.parent == null ? this.localPosition : this.parent.TransformPoint(this.localPosition); }
            set { this.localPosition = this.parent == null ? value : this.parent.InverseTransformPoint(value); }
        }

        /// <summary>World rotation.</summary>
        public Quaternion rotation
        {
            get { return this.parent == null ? this.localRotation : this.parent.rotation * this.localRotation; }
            set { this.localRotation = this.parent == null ? value : Quaternion.Inverse(this.parent.rotation) * value; }
        }

        /// <summary>World scale, without skew.</summary>
        public Vector3 lossyScale
        {
            get { return this.parent == null ? this.localScale : Vector3.Scale(this.parent.lossyScale, this.localScale); }
        }

        public Vector3 forward { get { return this.rotation * Vector3.forward; } }
        public Vector3 up { get { return this.rotation * Vector3.up; } }
        public Vector3 right { get { return this.rotation * Vector3.right; } }

        public int childCount { get { return this.children.Count; } }

        public Transform GetChild(int index) { return this.children[index]; }

        /// <summary>Enumerates the children (a copy, so they may be changed meanwhile).</summary>
        public IEnumerator GetEnumerator() { return this.children.ToArray().GetEnumerator(); }

        /// <summary>Local point to world point.</summary>
        public Vector3 TransformPoint(Vector3 point)
        {
            var p = this.localPosition + this.localRotation * Vector3.Scale(this.localScale, point);
            return this.parent == null ? p : this.parent.TransformPoint(p);
        }

        /// <summary>World point to local point.</summary>
        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var p = this.parent == null ? point : this.parent.InverseTransformPoint(point);
            p = Quaternion.Inverse(this.localRotation) * (p - this.localPosition);
            return new Vector3(p.x / this.localScale.x, p.y / this.localScale.y, p.z / this.localScale.z);
        }

        /// <summary>Turns forward toward the point.</summary>
        public void LookAt(Vector3 worldPosition) { this.LookAt(worldPosition, Vector3.up); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var direction = worldPosition - this.position;
            if (direction.sqrMagnitude > 0) this.rotation = Quaternion.LookRotation(direction, worldUp);
        }

        /// <summary>Moves under a new parent, keeping the world position and rotation if asked.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var go = this.gameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 worldPosition = this.position;
            Quaternion worldRotation = this.rotation;
            if (this.parentTransform != null) this.parentTransform.children.Remove(this);
            this.parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays)
            {
                this.position = worldPosition;
                this.rotation = worldRotation;
            }
            EngineHost.ActiveChanged(go, wasActive);
        }

        internal virtual void CopyFrom(Transform other)
        {
            this.localPosition = other.localPosition;
            this.localRotation = other.localRotation;
            this.localScale = other.localScale;
            if (other.gameObject == this.gameObject)
            {
                // Takes the place of a replaced transform in the hierarchy.
                this.parentTransform = other.parentTransform;
                if (this.parentTransform != null) this.parentTransform.children[this.parentTransform.children.IndexOf(other)] = this;
                foreach (var child in other.children)
                {
                    child.parentTransform = this;
                    this.children.Add(child);
                }
            }
        }
    }

    /// <summary>A UI transform: anchoredPosition is its local position, and its rect is centred on it.</summary>
    public class RectTransform : Transform
    {
        /// <summary>Size of the rect.</summary>
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(this.localPosition.x, this.localPosition.y); }
            set { this.localPosition = new Vector3(value.x, value.y, this.localPosition.z); }
        }

        /// <summary>The rect in local space, centred on the pivot.</summary>
        public Rect rect { get { return new Rect(-this.sizeDelta.x / 2, -this.sizeDelta.y / 2, this.sizeDelta.x, this.sizeDelta.y); } }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform rt) this.sizeDelta = rt.sizeDelta;
        }
    }
}
