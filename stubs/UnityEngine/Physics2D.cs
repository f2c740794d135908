// Stand-in for UnityEngine's 2D physics queries: casts test the bounds of the enabled 2D box colliders in the
// scene (their object's position plus offset, times the object's scale) against a point or a box, on the layers
// the mask holds. No bodies move.
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal virtual Vector2 Extent => Vector2.zero;

        internal bool Overlaps(Vector2 center, Vector2 boxSize)
        {
            Vector3 scale = transform.lossyScale;
            Vector2 c = (Vector2)transform.position + offset;
            Vector2 half = new Vector2(Mathf.Abs(Extent.x * scale.x), Mathf.Abs(Extent.y * scale.y)) / 2f + boxSize / 2f;
            return Mathf.Abs(center.x - c.x) <= half.x && Mathf.Abs(center.y - c.y) <= half.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Extent => size;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public static class Physics2D
    {
        /// <summary>The first collider on the mask's layers that holds the point (a ray of no direction).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            BoxCast(origin, Vector2.zero, 0f, direction, distance, layerMask);

        /// <summary>The first collider on the mask's layers that the box touches where it starts.</summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            Collider2D hit = Object.Live<Collider2D>(false).FirstOrDefault(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Overlaps(origin, size));
            return new RaycastHit2D { collider = hit, point = origin };
        }
    }
}
