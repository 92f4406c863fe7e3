// Stand-in for Unity's 2D physics queries over BoxCollider2D boxes, and for its layers: a ray that
// starts inside or on the edge of a box hits it at distance 0, as Unity's default does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public abstract Bounds bounds { get; }

        /// <summary>
        /// Fills results with the other enabled colliders whose boxes overlap this one.
        /// </summary>
        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            int mask = contactFilter.useLayerMask ? contactFilter.layerMask : Physics2D.kAllLayers;
            var found = Physics2D.Overlapping(bounds, mask).Where(c => c != this).Take(results.Length).ToArray();
            found.CopyTo(results, 0);
            return found.Length;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [field: SerializeField]
        public Vector2 size { get; set; } = new Vector2(1, 1);

        [field: SerializeField]
        public Vector2 offset { get; set; }

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position + Vector3.Scale(offset, scale),
                    new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y)));
            }
        }
    }

    /// <summary>
    /// A 3D collider; the 2D game only names it.
    /// </summary>
    public class Collider : Component
    {
    }

    public struct ContactFilter2D
    {
        public LayerMask layerMask;
        public bool useLayerMask;
    }

    public struct RaycastHit2D
    {
        public float distance;
        public Collider2D collider;

        public Transform transform => collider.transform;
    }

    public static class Physics2D
    {
        internal const int kAllLayers = ~0;

        /// <summary>
        /// Every box on the mask's layers that the ray meets within distance, nearest first.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            Vector2 dir = direction / direction.magnitude;
            foreach (Collider2D collider in Colliders(layerMask))
            {
                Bounds box = collider.bounds;
                float enter = 0;
                float exit = float.PositiveInfinity;
                if (Slab(origin.x, dir.x, box.min.x, box.max.x, ref enter, ref exit) &&
                    Slab(origin.y, dir.y, box.min.y, box.max.y, ref enter, ref exit) && enter <= distance)
                    hits.Add(new RaycastHit2D { distance = enter, collider = collider });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            return Overlapping(new Bounds(point, size), layerMask).ToArray();
        }

        /// <summary>
        /// Boxes that overlap with some area; touching edges don't count.
        /// </summary>
        internal static IEnumerable<Collider2D> Overlapping(Bounds area, int layerMask)
        {
            return Colliders(layerMask).Where(c => c.bounds.min.x < area.max.x && area.min.x < c.bounds.max.x &&
                c.bounds.min.y < area.max.y && area.min.y < c.bounds.max.y);
        }

        static IEnumerable<Collider2D> Colliders(int layerMask)
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        /// <summary>
        /// Narrows the ray's [enter, exit] span to where it lies between min and max on one axis.
        /// </summary>
        static bool Slab(float origin, float dir, float min, float max, ref float enter, ref float exit)
        {
            if (dir == 0)
                return origin >= min && origin <= max;
            float t1 = (min - origin) / dir;
            float t2 = (max - origin) / dir;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }
    }

    /// <summary>
    /// Layer names map to numbers as the tag manager has them; a new name takes the next free user
    /// layer.
    /// </summary>
    public struct LayerMask
    {
        static readonly List<string> _layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName)
        {
            if (!_layers.Contains(layerName))
                _layers.Add(layerName);
            return _layers.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Aggregate(0, (mask, layerName) => mask | 1 << NameToLayer(layerName));
        }
    }
}
