// Stand-in for the Unity engine (UnityEngine): 2D physics. Bodies move by their velocity each frame;
// colliders are axis-aligned boxes of size 1 scaled by the object's localScale.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Component
    {
        internal Vector2 center
        {
            get { return transform.position; }
        }

        internal Vector2 half
        {
            get { return new Vector2(Math.Abs(transform.localScale.x) / 2, Math.Abs(transform.localScale.y) / 2); }
        }
    }

    public struct RaycastHit2D
    {
        public float distance;
        public Vector2 point;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Every layer but Ignore Raycast (2), as in the engine.
        /// </summary>
        const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>
        /// Pairs of a body's collider and another collider that overlapped at the last step.
        /// </summary>
        internal static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// Moves the bodies, then sends OnTriggerEnter2D to both sides of each overlap that has
        /// just begun and has a body on at least one side.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            foreach (Rigidbody2D body in Host.Active<Rigidbody2D>())
            {
                body.transform.position = body.transform.position + (Vector3)(body.velocity * deltaTime);
            }
            List<Collider2D> colliders = Colliders(-1);
            foreach (Collider2D a in colliders.Where(c => c.GetComponent<Rigidbody2D>() != null))
            {
                foreach (Collider2D b in colliders.Where(c => c.gameObject != a.gameObject))
                {
                    if (!Overlaps(a, b))
                    {
                        touching.Remove((a, b));
                    }
                    else if (touching.Add((a, b)) && Host.Active(a) && Host.Active(b))
                    {
                        Enter(a, b);
                        if (b.GetComponent<Rigidbody2D>() == null)
                        {
                            Enter(b, a);
                        }
                    }
                }
            }
        }

        static void Enter(Collider2D self, Collider2D other)
        {
            foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (Host.Active(behaviour) && Host.Active(other))
                {
                    behaviour.Send("OnTriggerEnter2D", other);
                }
            }
        }

        static bool Overlaps(Collider2D a, Collider2D b)
        {
            return Math.Abs(a.center.x - b.center.x) < a.half.x + b.half.x && Math.Abs(a.center.y - b.center.y) < a.half.y + b.half.y;
        }

        static List<Collider2D> Colliders(int layerMask)
        {
            return Host.Active<Collider2D>().Where(c => ((1 << c.gameObject.layer) & layerMask) != 0).ToList();
        }

        /// <summary>
        /// The nearest box in the mask along the ray; distance 0 from inside a box, and a hit with
        /// distance 0 where nothing is hit.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            direction = direction * (1 / Vector2.Distance(direction, Vector2.zero));
            RaycastHit2D nearest = new RaycastHit2D();
            float best = distance;
            foreach (Collider2D c in Colliders(layerMask))
            {
                float enter = 0;
                float exit = Mathf.Infinity;
                if (!Slab(origin.x, direction.x, c.center.x - c.half.x, c.center.x + c.half.x, ref enter, ref exit)
                    || !Slab(origin.y, direction.y, c.center.y - c.half.y, c.center.y + c.half.y, ref enter, ref exit)
                    || enter > exit || enter > best)
                {
                    continue;
                }
                best = enter;
                nearest = new RaycastHit2D { distance = enter, point = origin + direction * enter };
            }
            return nearest;
        }

        /// <summary>
        /// Narrows [enter, exit], the part of the ray inside the box, by one axis.
        /// </summary>
        static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit)
        {
            if (direction == 0)
            {
                return origin >= min && origin <= max;
            }
            float t1 = (min - origin) / direction;
            float t2 = (max - origin) / direction;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return true;
        }

        /// <summary>
        /// The first box in the mask that the circle touches, else null.
        /// </summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            return Colliders(layerMask).FirstOrDefault(c =>
            {
                float dx = Math.Max(Math.Abs(point.x - c.center.x) - c.half.x, 0);
                float dy = Math.Max(Math.Abs(point.y - c.center.y) - c.half.y, 0);
                return dx * dx + dy * dy <= radius * radius;
            });
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
    }

    public struct RaycastHit
    {
    }

    /// <summary>
    /// 3D physics: the game's scenes hold no 3D collider, so a ray hits nothing.
    /// </summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }
}
