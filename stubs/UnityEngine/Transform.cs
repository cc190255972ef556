// Stand-in for Unity's Transform (engine): not the real library.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized]
        private Transform parentTransform;
        [NonSerialized]
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        /// <summary>
        /// Private and recomputed on each call, whereas Unity exposes lossyScale as a public
        /// property.
        /// </summary>
        private Vector3 LossyScale => parent == null ? localScale : Vector3.Scale(parent.LossyScale, localScale);

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parent == null ? local : parent.TransformPoint(local);
        }

        /// <summary>
        /// Private here, while Unity's Transform makes InverseTransformPoint public.
        /// </summary>
        private Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(localRotation) * ((parent == null ? point : parent.InverseTransformPoint(point)) - localPosition);
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }

        /// <summary>
        /// Only the world-position form with Vector3.up as the up vector exists here; Unity also
        /// takes a Transform target and a custom up vector.
        /// </summary>
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(direction, Vector3.up);
            }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = LossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (newParent == null)
            {
                gameObject.ownScene = gameObject.scene;
            }
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.LossyScale;
                localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }
            if (wasActive != gameObject.activeInHierarchy)
            {
                gameObject.Refresh();
            }
        }

        // The GameObject's former transform hands its place in the hierarchy to this one (a RectTransform added later).
        internal void TakeOver(Transform old)
        {
            if (old != null)
            {
                localPosition = old.localPosition;
                localRotation = old.localRotation;
                localScale = old.localScale;
                parentTransform = old.parentTransform;
                parentTransform?.children.Insert(parentTransform.children.IndexOf(old), this);
                parentTransform?.children.Remove(old);
                children = old.children;
                children.ForEach(child => child.parentTransform = this);
                old.destroyed = true;
            }
        }
    }
}
