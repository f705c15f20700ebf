// Stands in for Unity's physics queries and its orthographic camera. Unity is the host engine and is
// not rebuilt here; see README.md.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Transform transform;
    }

    public class Collider : Component { }

    /// <summary>A box of the given size about its object's position, lined up with the world's axes.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
        /// <summary>
        /// These bounds ignore the object's rotation and scale and have no centre offset, whereas a
        /// Unity box collider follows all three.
        /// </summary>
        Vector3 min => transform.position - size * 0.5f;
        Vector3 max => transform.position + size * 0.5f;

        internal bool Overlaps(BoxCollider o)
        {
            Vector3 a = min, b = max, c = o.min, d = o.max;
            return a.x < d.x && c.x < b.x && a.y < d.y && c.y < b.y && a.z < d.z && c.z < b.z;
        }

        internal Vector3 Closest(Vector3 p)
        {
            Vector3 a = min, b = max;
            return new Vector3(Mathf.Clamp(p.x, a.x, b.x), Mathf.Clamp(p.y, a.y, b.y), Mathf.Clamp(p.z, a.z, b.z));
        }

        /// <summary>How far along the ray it enters the box, if it does.</summary>
        internal bool Cast(Ray ray, out float enter)
        {
            // A ray that starts inside a box hits it at distance 0 here, whereas Unity's raycast
            // ignores a collider that holds the ray's origin.
            float near = 0, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i], lo = min[i], hi = max[i];
                if (d == 0)
                {
                    if (o < lo || o > hi)
                        far = -1;
                    continue;
                }
                float t0 = (lo - o) / d, t1 = (hi - o) / d;
                near = System.Math.Max(near, System.Math.Min(t0, t1));
                far = System.Math.Min(far, System.Math.Max(t0, t1));
            }
            enter = near;
            return near <= far;
        }
    }

    public static class Physics
    {
        static IEnumerable<BoxCollider> On(int mask) =>
            Player.Live<BoxCollider>().Where(c => (mask >> c.gameObject.layer & 1) == 1);

        /// <summary>The nearest box on the mask that the ray enters within the distance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            foreach (BoxCollider c in On(layerMask))
                if (c.Cast(ray, out float t) && t < distance)
                {
                    distance = t;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * t, transform = c.transform };
                }
            return hitInfo.transform != null;
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask) =>
            On(layerMask).Any(c => Vector3.Distance(c.Closest(position), position) <= radius);
    }

    /// <summary>An orthographic camera looking straight down on the x-z plane.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>
        /// The screen size is fixed here, whereas Unity's camera takes it from the screen; these
        /// conversions also ignore the camera's rotation.
        /// </summary>
        public int pixelWidth = 800, pixelHeight = 500;
        public float aspect => (float)pixelWidth / pixelHeight;

        public static Camera main =>
            Player.scene.Find(g => !g.dead && g.tag == "MainCamera")?.GetComponent<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x * 2 / pixelWidth - 1) * aspect * orthographicSize, c.y - p.z,
                c.z + (p.y * 2 / pixelHeight - 1) * orthographicSize);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / (aspect * orthographicSize) + 1) * pixelWidth / 2,
                ((p.z - c.z) / orthographicSize + 1) * pixelHeight / 2, c.y - p.y);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(p), new Vector3(0, -1, 0));
    }
}
