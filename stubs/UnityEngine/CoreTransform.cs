// A stand-in for the Unity engine: Transform and RectTransform (position and rotation; scale is not modelled).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform par;
        internal List<Transform> children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            get => par == null ? localPosition : par.position + par.rotation * localPosition;
            set => localPosition = par == null ? value : Quaternion.Inverse(par.rotation) * (value - par.position);
        }

        public Quaternion rotation
        {
            get => par == null ? localRotation : par.rotation * localRotation;
            set => localRotation = par == null ? value : Quaternion.Inverse(par.rotation) * value;
        }

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Transform root => par == null ? this : par.root;

        // Keeps the world position and rotation; the hierarchy's scripts see the activity change.
        public Transform parent
        {
            get => par;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                EngineLoop.Transition(gameObject.Hierarchy(), () => AttachRaw(value));
                position = p;
                rotation = r;
            }
        }

        internal void AttachRaw(Transform value)
        {
            par?.children.Remove(this);
            par = value;
            par?.children.Add(this);
        }

        // Moves place, parent and children over to the transform that replaces this one.
        internal void HandOver(Transform t)
        {
            t.localPosition = localPosition;
            t.localRotation = localRotation;
            t.children = children;
            foreach (Transform child in children)
            {
                child.par = t;
            }
            if (par != null)
            {
                par.children[par.children.IndexOf(this)] = t;
                t.par = par;
            }
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(dir);
            }
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        // Iterating a Transform yields its direct children.
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Unity measures anchoredPosition from the anchor reference point inside the parent rect.
        /// This stub reads and writes the x and y of localPosition and keeps z.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
