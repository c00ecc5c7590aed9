// A plain stand-in for the Unity engine, not Unity: axis-aligned box colliders and ray casts.
using System.Linq;

namespace UnityEngine
{
    /// <summary>An axis-aligned box of the given size around the transform's position plus center.</summary>
    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest box of an active object on a layer in the mask that the ray enters within
        /// maxDistance. A box that holds the origin is not hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float nearest = maxDistance;
            var d = direction * (1 / Vector3.Distance(direction, default));
            float[] o = { origin.x, origin.y, origin.z }, v = { d.x, d.y, d.z };
            foreach (var box in PlayerLoop.objects.Where(g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0)
                         .SelectMany(g => g.components.OfType<BoxCollider>()))
            {
                var c = box.transform.position + box.center;
                float[] min = { c.x - box.size.x / 2, c.y - box.size.y / 2, c.z - box.size.z / 2 };
                float[] max = { c.x + box.size.x / 2, c.y + box.size.y / 2, c.z + box.size.z / 2 };
                float enter = 0, exit = float.PositiveInfinity;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    inside &= o[i] >= min[i] && o[i] <= max[i];
                    if (v[i] == 0)
                    {
                        if (o[i] < min[i] || o[i] > max[i])
                            exit = -1;
                        continue;
                    }
                    float t1 = (min[i] - o[i]) / v[i], t2 = (max[i] - o[i]) / v[i];
                    enter = System.Math.Max(enter, System.Math.Min(t1, t2));
                    exit = System.Math.Min(exit, System.Math.Max(t1, t2));
                }
                if (!inside && enter <= exit && enter <= nearest)
                {
                    nearest = enter;
                    hitInfo.transform = box.transform;
                }
            }
            return hitInfo.transform;
        }
    }
}
