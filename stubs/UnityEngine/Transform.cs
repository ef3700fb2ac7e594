// Stand-in for the Unity engine: Transform, the hierarchy and its poses in world and local space.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Sets the parent and keeps the world position and rotation.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            // Only world position and rotation are kept across the reparent, and localScale is
            // left unchanged. Unity's SetParent also adjusts localScale so that the world scale
            // stays the same.
            Vector3 p = position;
            Quaternion r = rotation;
            SetParentLocal(newParent);
            position = p;
            rotation = r;
        }

        internal void SetParentLocal(Transform newParent)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            else
            {
                Engine.roots.Remove(gameObject);
                gameObject.inScene = false;
            }
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            else SetRoot();
        }

        internal void SetRoot()
        {
            Engine.roots.Add(gameObject);
            gameObject.inScene = true;
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 s = lossyScale;
            Vector3 inverse = new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z);
            return Vector3.Scale(inverse, Quaternion.Inverse(rotation) * (point - position));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        /// <summary>
        /// Rotates about an axis given in local space.
        /// </summary>
        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        }

        public void LookAt(Transform target)
        {
            rotation = Quaternion.LookRotation(target.position - position, Vector3.up);
        }
    }
}
