// Stand-in for the Unity engine: rays, box colliders and the raycasts that intersect them.
namespace UnityEngine
{
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; set; }
        /// <summary>
        /// Stored as given. Unity's setter normalises the direction, as the constructor does.
        /// </summary>
        public Vector3 direction { get; set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public struct LayerMask
    {
        public int value { get; set; }

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }
    }

    public abstract class Collider : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>Casts the ray against this collider alone; a ray that starts inside does not hit it.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            if (!Intersect(ray, out float distance) || distance > maxDistance)
            {
                return false;
            }
            hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, distance = distance, collider = this };
            return true;
        }

        internal abstract bool Intersect(Ray ray, out float distance);
    }

    /// <summary>An axis aligned box: centre and size in local units, scaled by the transform.</summary>
    public sealed class BoxCollider : Collider
    {
        [SerializeField]
        private Vector3 m_Center = Vector3.zero;
        [SerializeField]
        private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        /// <summary>
        /// Ignores rotation, so the box stays aligned to the world axes. In Unity, a box collider
        /// turns with its transform.
        /// </summary>
        internal override bool Intersect(Ray ray, out float distance)
        {
            Vector3 scale = transform.localScale;
            for (Transform ancestor = transform.parent; ancestor != null; ancestor = ancestor.parent)
            {
                scale = new Vector3(scale.x * ancestor.localScale.x, scale.y * ancestor.localScale.y, scale.z * ancestor.localScale.z);
            }
            Vector3 middle = transform.position + new Vector3(m_Center.x * scale.x, m_Center.y * scale.y, m_Center.z * scale.z);
            Vector3 half = new Vector3(Mathf.Abs(m_Size.x * scale.x), Mathf.Abs(m_Size.y * scale.y), Mathf.Abs(m_Size.z * scale.z)) / 2;

            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] low = { middle.x - half.x, middle.y - half.y, middle.z - half.z };
            float[] high = { middle.x + half.x, middle.y + half.y, middle.z + half.z };
            for (int axis = 0; axis < 3; axis++)
            {
                if (direction[axis] == 0)
                {
                    if (origin[axis] < low[axis] || origin[axis] > high[axis])
                    {
                        distance = 0;
                        return false;
                    }
                    continue;
                }
                float t1 = (low[axis] - origin[axis]) / direction[axis];
                float t2 = (high[axis] - origin[axis]) / direction[axis];
                enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                exit = Mathf.Min(exit, Mathf.Max(t1, t2));
            }
            distance = enter;
            return enter <= exit && enter >= 0;
        }
    }

    public static class Physics
    {
        private const int IgnoreRaycastLayer = 2;

        /// <summary>The nearest hit on every layer but Ignore Raycast.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, ~(1 << IgnoreRaycastLayer));
        }

        /// <summary>The nearest hit among enabled colliders on active objects whose layer is in the mask.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            Ray ray = new Ray(origin, direction);
            bool anyHit = false;
            hitInfo = default(RaycastHit);
            foreach (GameObject gameObject in Player.objects.ToArray())
            {
                // Tests only the first Collider on each object, while Unity tests every collider.
                Collider collider = gameObject.GetComponent<Collider>();
                if (collider == null || !collider.enabled || !gameObject.activeInHierarchy || (layerMask & (1 << gameObject.layer)) == 0)
                {
                    continue;
                }
                if (collider.Raycast(ray, out RaycastHit hit, maxDistance) && (!anyHit || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    anyHit = true;
                }
            }
            return anyHit;
        }
    }
}
