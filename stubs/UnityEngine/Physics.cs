// Stand-in for the Unity engine's physics (UnityEngine): box colliders, raycasts against them, layers, and
// rigid bodies that move kinematically or fall under gravity in fixed steps.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A collider; only boxes exist here.</summary>
    public class Collider : Behaviour { }

    /// <summary>A box, centred at center in local space, rotated and scaled with its transform.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            var t = this.transform;
            var origin = t.InverseTransformPoint(ray.origin) - this.center;
            var direction = t.InverseTransformPoint(ray.origin + ray.direction) - t.InverseTransformPoint(ray.origin);
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            var localNormal = Vector3.zero;
            distance = 0;
            normal = Vector3.zero;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                float d = axis == 0 ? direction.x : axis == 1 ? direction.y : direction.z;
                float half = (axis == 0 ? this.size.x : axis == 1 ? this.size.y : this.size.z) / 2;
                if (Mathf.Abs(d) < 1e-9f)
                {
                    if (Mathf.Abs(o) > half) return false;
                    continue;
                }
                // Enters through the face it moves toward from outside: the -half face when d > 0.
                float enter = ((d > 0 ? -half : half) - o) / d;
                float exit = ((d > 0 ? half : -half) - o) / d;
                if (enter > near)
                {
                    near = enter;
                    localNormal = new Vector3(axis == 0 ? -Mathf.Sign(d) : 0, axis == 1 ? -Mathf.Sign(d) : 0, axis == 2 ? -Mathf.Sign(d) : 0);
                }
                far = Mathf.Min(far, exit);
                if (near > far) return false;
            }
            // A ray that starts inside the box does not hit it.
            if (near < 0) return false;
            var scale = t.lossyScale;
            distance = near;
            normal = (t.rotation * new Vector3(localNormal.x / scale.x, localNormal.y / scale.y, localNormal.z / scale.z)).normalized;
            return true;
        }
    }

    /// <summary>What a raycast hit.</summary>
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
    }

    /// <summary>Layer names and masks, on one table of 32 names.</summary>
    public struct LayerMask
    {
        internal static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        public static int NameToLayer(string layerName) { return System.Array.IndexOf(names, layerName); }
        public static string LayerToName(int layer) { return names[layer]; }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var name in layerNames)
                if (NameToLayer(name) >= 0) mask |= 1 << NameToLayer(name);
            return mask;
        }
    }

    public enum ForceMode { VelocityChange }

    /// <summary>Raycasts against the enabled box colliders of active objects.</summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool hit = false;
            foreach (var box in EngineHost.Components<BoxCollider>())
            {
                float distance;
                Vector3 normal;
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0 || !box.Intersect(ray, out distance, out normal)) continue;
                if (distance > maxDistance || (hit && distance >= hitInfo.distance)) continue;
                hit = true;
                hitInfo = new RaycastHit { point = ray.GetPoint(distance), normal = normal, distance = distance, collider = box };
            }
            return hit;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }
    }

    /// <summary>A body: kinematic ones move by MovePosition, the others integrate velocity and gravity each fixed step.</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity;
        /// <summary>Radians per second about the axis.</summary>
        public Vector3 angularVelocity;

        public Vector3 position
        {
            get { return this.transform.position; }
        }

        public void MovePosition(Vector3 position) { this.transform.position = position; }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            this.velocity += force;
        }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            this.angularVelocity += torque;
        }

        internal void Step(float dt)
        {
            if (this.isKinematic) return;
            if (this.useGravity) this.velocity += new Vector3(0, -9.81f, 0) * dt;
            this.transform.position += this.velocity * dt;
            float angle = this.angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0) this.transform.rotation = Quaternion.AngleAxis(angle, this.angularVelocity.normalized) * this.transform.rotation;
        }
    }
}
