// Stand-in for Unity's Transform: the hierarchy (parent, children, Find by path) and local/world position,
// rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Position, rotation, scale and place in the hierarchy of a GameObject (stand-in for UnityEngine.Transform).</summary>
    public partial class Transform : Component
    {
        private Transform parentValue;
        internal List<Transform> Children = new List<Transform>();
        private Vector3 localPositionValue = Vector3.zero;
        private Quaternion localRotationValue = Quaternion.identity;
        private Vector3 localScaleValue = Vector3.one;

        internal Transform() { }

        public Transform parent => parentValue;

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentValue != null) t = t.parentValue;
                return t;
            }
        }

        public int childCount => Children.Count;

        public Transform GetChild(int index) => Children[index];

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>Re-parents; with <paramref name="worldPositionStays"/> the world position, rotation and scale are kept.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentValue) return;
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            EngineHost.ChangeActivity(gameObject, () =>
            {
                if (parentValue != null) parentValue.Children.Remove(this);
                parentValue = p;
                if (p != null)
                {
                    p.Children.Add(this);
                    // Under a prefab asset a child becomes an asset.
                    if (p.gameObject.IsAsset && !gameObject.IsAsset) gameObject.MarkAsAsset();
                }
            });
            if (worldPositionStays)
            {
                rotation = worldRot;
                position = worldPos;
                Vector3 parentScale = p != null ? p.lossyScale : Vector3.one;
                localScaleValue = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
            }
        }

        /// <summary>Hands this transform's place (parent, children, local values) to <paramref name="replacement"/> (stand-in internal).</summary>
        internal void MoveTo(GameObject go, Transform replacement)
        {
            replacement.parentValue = parentValue;
            if (parentValue != null) parentValue.Children[parentValue.Children.IndexOf(this)] = replacement;
            replacement.Children = Children;
            foreach (Transform child in Children) child.parentValue = replacement;
            Children = new List<Transform>();
            parentValue = null;
            replacement.localPositionValue = localPositionValue;
            replacement.localRotationValue = localRotationValue;
            replacement.localScaleValue = localScaleValue;
            go.SetTransform(replacement);
            IsDestroyed = true;
        }

        /// <summary>Hangs this (new, unregistered) transform under a parent, keeping local values (stand-in internal).</summary>
        internal void AttachTo(Transform p)
        {
            parentValue = p;
            p.Children.Add(this);
        }

        /// <summary>Clears the parent link a member-wise copy took over (stand-in internal).</summary>
        internal void ClearParent() => parentValue = null;

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;

        /// <summary>Finds a descendant by path "a/b/c", each part naming a direct child.</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.Children)
                {
                    if (child.name == part) { next = child; break; }
                }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        /// <summary>This object and every descendant, depth first (stand-in internal).</summary>
        internal List<GameObject> SelfAndDescendants()
        {
            List<GameObject> result = new List<GameObject>();
            Collect(this, result);
            return result;
        }

        private static void Collect(Transform t, List<GameObject> result)
        {
            result.Add(t.gameObject);
            foreach (Transform child in t.Children) Collect(child, result);
        }

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Quaternion localRotation
        {
            get { return localRotationValue; }
            set { localRotationValue = Quaternion.Normalize(value); }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Vector3 position
        {
            get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
            set { localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
            set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotationValue.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        /// <summary>World scale as the product of the local scales (rotation's skew is not kept).</summary>
        public Vector3 lossyScale => parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue);

        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>Local point to world point.</summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, p);
            return parentValue == null ? inParent : parentValue.TransformPoint(inParent);
        }

        /// <summary>World point to local point.</summary>
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentValue == null ? p : parentValue.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotationValue) * (inParent - localPositionValue);
            return new Vector3(Div(v.x, localScaleValue.x), Div(v.y, localScaleValue.y), Div(v.z, localScaleValue.z));
        }

        /// <summary>Turns forward toward <paramref name="worldPosition"/>, keeping up as close to world up as it can.</summary>
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 1E-12f) rotation = Quaternion.LookRotation(dir);
        }

        /// <summary>Turns by <paramref name="eulers"/> degrees about the world's axes or the transform's own.</summary>
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            if (relativeTo == Space.World) rotation = Quaternion.Euler(eulers) * rotation;
            else localRotation = localRotationValue * Quaternion.Euler(eulers);
        }
    }
}
