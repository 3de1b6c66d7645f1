// Stand-in for Unity's engine API: 2D physics (Physics2D queries, Rigidbody2D, colliders, collisions,
// physics materials). Keeps values; no rendering, physics simulation, audio or input.
namespace UnityEngine
{
    public static class Physics2D
    {
        // There is no physics world to ask, so no collider is ever found.
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            return new Collider2D[0];
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask)
        {
            return new Collider2D[0];
        }
    }

    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
    }

    public class PhysicsMaterial2D : Object
    {
    }

    public class Rigidbody2D : Component
    {
        public float mass { get; set; } = 1;
        public float angularDrag { get; set; } = 0.05f;
        public float angularVelocity { get; set; }
        public Vector2 velocity { get; set; }
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }
        public bool simulated { get; set; } = true;
        public PhysicsMaterial2D sharedMaterial { get; set; }

        // No simulation runs, so a force moves nothing.
        public void AddForce(Vector2 force)
        {
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }

        public Rigidbody2D attachedRigidbody { get { return GetComponent<Rigidbody2D>(); } }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points { get; set; }
    }

    public class Collision2D
    {
        public Transform transform { get; set; }
        public ContactPoint2D[] contacts { get; set; }
        public Vector2 relativeVelocity { get; set; }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; set; }
    }
}
