// Stand-in for the Unity engine's physics, not the engine: sphere colliders, rays and a character
// controller on the ground plane y = 0.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public struct RaycastHit
    {
        public Transform transform;
        public float distance;
    }

    public static class Physics
    {
        // The nearest sphere on the ray. As with the engine's "queries hit triggers" setting off, triggers
        // are not hit; nor is a sphere that holds the origin.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            Vector3 d = direction / direction.magnitude;
            foreach (var s in Object.FindObjectsOfType<SphereCollider>())
            {
                Vector3 c = s.transform.position - origin;
                float along = Vector3.Dot(c, d), miss = Vector3.Dot(c, c) - along * along, r2 = s.radius * s.radius;
                float at = along - (float)Math.Sqrt(r2 - miss);
                if (!s.isTrigger && Vector3.Dot(c, c) > r2 && along > 0 && miss <= r2 && at <= hitInfo.distance)
                    hitInfo = new RaycastHit { transform = s.transform, distance = at };
            }
            return hitInfo.transform != null;
        }
    }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class CharacterController : Collider
    {
        public float slopeLimit = 45;
        public bool isGrounded;
        public CollisionFlags collisionFlags;
        float fallSpeed;

        // Moves by motion, stopped by the ground.
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 p = transform.position + motion;
            isGrounded = p.y <= 0 && motion.y <= 0;
            transform.position = new Vector3(p.x, Math.Max(p.y, 0), p.z);
            return collisionFlags = isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }

        // Moves at speed a second, falling while off the ground.
        public bool SimpleMove(Vector3 speed)
        {
            fallSpeed = isGrounded ? 0 : fallSpeed + 9.81f * Time.deltaTime;
            Move(new Vector3(speed.x, -fallSpeed, speed.z) * Time.deltaTime);
            return isGrounded;
        }
    }
}
