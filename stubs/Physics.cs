// Stand-in for the Unity engine (not Unity's code): box colliders and ray casts, a rigidbody with
// gravity and impulses but no collisions, and the perspective camera.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Transform transform => collider.transform;
    }

    public class Collider : Component { }

    /// <summary>A box given by centre and size in its transform's frame, turning with it.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal bool Cast(Vector3 origin, Vector3 direction, out float distance)
        {
            var inverse = Quaternion.Inverse(transform.rotation);
            var o = inverse * (origin - transform.position) - center;
            var d = inverse * direction;
            // The size ignores the transform's scale here, unlike Unity, whose box collider grows
            // with the object's scale.
            float[] lo = { o.x, o.y, o.z }, ld = { d.x, d.y, d.z }, half = { size.x / 2, size.y / 2, size.z / 2 };
            float near = 0, far = float.PositiveInfinity;
            distance = 0;
            // A box that holds the ray's origin is left out.
            if (Enumerable.Range(0, 3).All(i => System.Math.Abs(lo[i]) < half[i])) return false;
            for (int i = 0; i < 3; i++)
            {
                if (System.Math.Abs(ld[i]) < 1e-9f) { if (System.Math.Abs(lo[i]) > half[i]) return false; continue; }
                float t1 = (-half[i] - lo[i]) / ld[i], t2 = (half[i] - lo[i]) / ld[i];
                near = System.Math.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, System.Math.Max(t1, t2));
                if (near > far) return false;
            }
            distance = near;
            return true;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        internal static List<RaycastHit> Hits(Vector3 origin, Vector3 direction, float maxDistance)
        {
            var dir = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (var c in Engine.All<BoxCollider>())
                if (c.Cast(origin, dir, out var d) && d <= maxDistance) hits.Add(new RaycastHit { collider = c, distance = d });
            return hits;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = Hits(origin, direction, maxDistance).OrderBy(h => h.distance).FirstOrDefault();
            return hit.collider != null;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) =>
            Hits(origin, direction, maxDistance).ToArray();
    }

    /// <summary>Mass 1 and unit inertia; when not kinematic it moves by gravity and its velocities.</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity, angularVelocity;
        const float MaxAngularVelocity = 7; // Unity's default cap, in radians per second

        /// <summary>
        /// Force and Acceleration scale by Time.deltaTime here, while Unity uses the fixed time
        /// step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) =>
            velocity += mode == ForceMode.Force || mode == ForceMode.Acceleration ? force * Time.deltaTime : force;

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            var t = transform.rotation * torque;
            angularVelocity += mode == ForceMode.Force || mode == ForceMode.Acceleration ? t * Time.deltaTime : t;
            if (angularVelocity.magnitude > MaxAngularVelocity) angularVelocity = angularVelocity.normalized * MaxAngularVelocity;
        }

        internal void Step(float dt)
        {
            if (isKinematic) { velocity = angularVelocity = Vector3.zero; return; }
            if (useGravity) velocity += Physics.gravity * dt;
            transform.position += velocity * dt;
            // Spin never slows here because there is no angular drag, unlike Unity's default of
            // 0.05.
            if (angularVelocity.magnitude > 0)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt / Mathf.Deg2Rad, angularVelocity) * transform.rotation;
        }
    }

    public class Camera : Component
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public float fieldOfView = 60;
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

        internal Rect PixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        float Tan => (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        /// <summary>Screen pixel (bottom-left origin) of a world point; z is its depth.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            var px = PixelRect;
            return new Vector3(px.x + (l.x / (l.z * Tan * px.width / px.height) + 1) / 2 * px.width,
                px.y + (l.y / (l.z * Tan) + 1) / 2 * px.height, l.z);
        }

        internal (Vector3 origin, Vector3 direction) ScreenPointToRay(Vector3 s)
        {
            var px = PixelRect;
            var l = new Vector3(((s.x - px.x) / px.width * 2 - 1) * Tan * px.width / px.height, ((s.y - px.y) / px.height * 2 - 1) * Tan, 1);
            // The ray starts at the camera's position here, while Unity's ray starts on the near
            // clip plane.
            return (transform.position, (transform.rotation * l).normalized);
        }
    }
}
