// Stand-in for the Unity engine: Transform, the place of an object in the tree and in the world.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField]
        private Vector3 m_LocalPosition = Vector3.zero;
        [SerializeField]
        private Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField]
        private Vector3 m_LocalScale = Vector3.one;

        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public virtual Vector3 position
        {
            get { return parentTransform == null ? m_LocalPosition : parentTransform.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? m_LocalRotation : parentTransform.rotation * m_LocalRotation; }
            set { m_LocalRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Transform parent
        {
            get { return parentTransform; }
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

        /// <summary>A child by name, or a path of names separated by '/'; inactive children too.</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string childName in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.gameObject.name == childName)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;

            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);

            // Only position and rotation are kept here; Unity also adjusts the local scale so that
            // the world scale stays the same.
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            Player.Awaken(gameObject);
        }

        /// <summary>Moves in the object's own space.</summary>
        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        internal Vector3 TransformPoint(Vector3 point)
        {
            Vector3 scaled = new Vector3(point.x * m_LocalScale.x, point.y * m_LocalScale.y, point.z * m_LocalScale.z);
            Vector3 inParent = m_LocalRotation * scaled + m_LocalPosition;
            return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            Vector3 local = Quaternion.Inverse(m_LocalRotation) * (inParent - m_LocalPosition);
            return new Vector3(local.x / m_LocalScale.x, local.y / m_LocalScale.y, local.z / m_LocalScale.z);
        }

        /// <summary>Stands where the given transform stood in the tree, with its local values.</summary>
        internal void TakePlaceOf(Transform former)
        {
            m_LocalPosition = former.m_LocalPosition;
            m_LocalRotation = former.m_LocalRotation;
            m_LocalScale = former.m_LocalScale;
            parentTransform = former.parentTransform;
            if (parentTransform != null)
            {
                parentTransform.children[parentTransform.children.IndexOf(former)] = this;
            }
            children.AddRange(former.children);
            foreach (Transform child in children)
            {
                child.parentTransform = this;
            }
            former.destroyed = true;
        }
    }
}
