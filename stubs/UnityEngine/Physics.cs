// Stand-in for UnityEngine's physics queries and colliders (Physics, Ray, RaycastHit, LayerMask, Collider, BoxCollider, CharacterController): axis-aligned boxes, rotation ignored (headless engine for this project).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    /// <summary>
    /// Only BoxCollider is ever tested by the queries below. A CharacterController or other
    /// collider is never hit, unlike Unity.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // The world box: position + center, size times the world scale.
        internal void GetBounds(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.position + Vector3.Scale(center, s);
            Vector3 e = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
            min = c - e;
            max = c + e;
        }
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 center;
        public bool isGrounded { get; private set; }

        // Moves the transform; a downward move stops on the top of the highest box the foot passes.
        public void Move(Vector3 motion)
        {
            Vector3 to = transform.position + motion;
            float footOffset = (center.y - height * 0.5f) * Mathf.Abs(transform.lossyScale.y);
            float oldFoot = transform.position.y + footOffset, foot = to.y + footOffset;
            isGrounded = false;
            if (motion.y < 0f)
                foreach (BoxCollider box in FindObjectsOfType<BoxCollider>())
                {
                    Vector3 min, max;
                    if (!box.enabled || box.gameObject == gameObject) continue;
                    box.GetBounds(out min, out max);
                    if (max.y <= oldFoot + 0.001f && max.y >= foot && to.x >= min.x && to.x <= max.x && to.z >= min.z && to.z <= max.z)
                    {
                        foot = max.y;
                        isGrounded = true;
                    }
                }
            to.y = foot - footOffset;
            transform.position = to;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return SphereCast(origin, 0f, direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return SphereCast(ray.origin, 0f, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        // Sweeps a sphere against the enabled boxes in the mask (each box grown by the radius); the nearest hit wins.
        // Like Unity, a box that already contains the start is not hit.
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            Vector3 dir = direction.normalized;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                Vector3 min, max;
                box.GetBounds(out min, out max);
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                int axis = -1;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    // Growing the box by the radius on each axis gives square corners, so a sphere
                    // passing near an edge or corner counts as a hit here where Unity's rounded
                    // sweep would miss.
                    float lo = min[i] - radius, hi = max[i] + radius;
                    if (dir[i] == 0f)
                    {
                        if (origin[i] < lo || origin[i] > hi) far = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (lo - origin[i]) / dir[i], t2 = (hi - origin[i]) / dir[i];
                    if (Mathf.Min(t1, t2) > near) { near = Mathf.Min(t1, t2); axis = i; }
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                }
                if (axis < 0 || near < 0f || near > far || near > maxDistance || (found && near >= hitInfo.distance)) continue;
                Vector3 normal = Vector3.zero;
                normal[axis] = -Mathf.Sign(dir[axis]);
                hitInfo = new RaycastHit { point = origin + dir * near - normal * radius, normal = normal, distance = near, collider = box };
                found = true;
            }
            return found;
        }
    }
}
