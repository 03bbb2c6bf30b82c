// Stand-in for the Unity engine: Collider, BoxCollider, Ray, RaycastHit and Physics.Raycast (no physics simulation).
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction / direction.magnitude; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        // The nearest enabled BoxCollider of an active object that the ray enters within maxDistance. Each box is tested in
        // its object's own space, where the ray keeps its distances as parameter (the mapping is affine).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float best = maxDistance;
            foreach (var go in EngineHost.objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (var box in go.GetComponents<BoxCollider>())
                {
                    if (!box.enabled) continue;
                    Vector3 o = go.transform.InverseTransformPoint(ray.origin), d = go.transform.InverseTransformPoint(ray.origin + ray.direction) - o;
                    Vector3 min = box.center - box.size / 2, max = box.center + box.size / 2;
                    float near = 0, far = best;
                    for (int i = 0; i < 3 && near <= far; i++)
                    {
                        float oi = Axis(o, i), di = Axis(d, i), lo = Axis(min, i), hi = Axis(max, i);
                        if (di == 0) { if (oi < lo || oi > hi) far = -1; continue; }
                        float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                        near = Mathf.Max(near, Mathf.Min(t1, t2));
                        far = Mathf.Min(far, Mathf.Max(t1, t2));
                    }
                    if (near > far) continue;
                    best = near;
                    hitInfo = new RaycastHit { collider = box, point = ray.origin + ray.direction * near };
                }
            }
            return hitInfo.collider != null;
        }

        static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
    }
}
