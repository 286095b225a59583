// Stand-in for Unity's Physics2D (UnityEngine): box queries and contact messages for axis-aligned boxes;
// no gravity and no dynamics.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        private const float Touch = 0.001f;

        // Pairs in contact since an earlier frame, with whether the contact is a trigger one.
        private static readonly Dictionary<(Collider2D, Collider2D), bool> _contacts = new();

        static Physics2D()
        {
            Host.Resetting += () => _contacts.Clear();
        }

        /// <summary>
        /// The angle argument is ignored here and the box stays axis-aligned, while Unity rotates
        /// the cast box by it.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            Vector2 half = size / 2;
            RaycastHit2D first = default;
            foreach (Collider2D collider in Colliders(layerMask))
            {
                foreach (Bounds box in collider.Boxes())
                {
                    // Sweeps the box against this one grown by the half size (slab test).
                    float enter = 0, exit = distance;
                    if (!Slab(origin.x, dir.x, box.min.x - half.x, box.max.x + half.x, ref enter, ref exit)
                        || !Slab(origin.y, dir.y, box.min.y - half.y, box.max.y + half.y, ref enter, ref exit)
                        || (first.collider != null && enter >= first.distance))
                        continue;
                    Vector2 centre = origin + dir * enter;
                    Vector2 point = new Vector2(Mathf.Clamp(centre.x, box.min.x, box.max.x), Mathf.Clamp(centre.y, box.min.y, box.max.y));
                    first = new RaycastHit2D(collider, point, enter);
                }
            }
            return first;
        }

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            Vector2 min = new Vector2(Mathf.Min(pointA.x, pointB.x), Mathf.Min(pointA.y, pointB.y));
            Vector2 max = new Vector2(Mathf.Max(pointA.x, pointB.x), Mathf.Max(pointA.y, pointB.y));
            foreach (Collider2D collider in Colliders(layerMask))
            {
                foreach (Bounds box in collider.Boxes())
                {
                    if (box.min.x < max.x && min.x < box.max.x && box.min.y < max.y && min.y < box.max.y)
                        return collider;
                }
            }
            return null;
        }

        public static bool Simulate(float step)
        {
            var colliders = new List<Collider2D>(Colliders(~0));
            var boxes = new List<List<Bounds>>();
            var bodies = new List<Rigidbody2D>();
            foreach (Collider2D collider in colliders)
            {
                boxes.Add(new List<Bounds>(collider.Boxes()));
                bodies.Add(collider.attachedRigidbody);
            }

            var current = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Static pairs never touch, nor do colliders of one body.
                    if (bodies[i] == bodies[j] || !Touching(boxes[i], boxes[j]))
                        continue;
                    var key = _contacts.ContainsKey((b, a)) ? (b, a) : (a, b);
                    current[key] = a.isTrigger || b.isTrigger;
                }
            }

            foreach (var contact in new List<(Collider2D, Collider2D)>(_contacts.Keys))
            {
                if (current.ContainsKey(contact))
                    continue;
                bool trigger = _contacts[contact];
                _contacts.Remove(contact);
                // Disabled or deactivated colliders end their contacts as in Unity; destroyed ones are dropped.
                if (contact.Item1 != null && contact.Item2 != null)
                    Send(contact.Item1, contact.Item2, trigger ? "OnTriggerExit2D" : "OnCollisionExit2D", trigger);
            }

            foreach (var contact in current)
            {
                bool started = _contacts.TryAdd(contact.Key, contact.Value);
                // Unity sends OnCollisionEnter2D on a new collision and OnTriggerStay2D while
                // triggers keep touching; this stub sends neither, only OnCollisionStay2D each
                // step for collisions and OnTriggerEnter2D once for triggers.
                if (!contact.Value)
                    Send(contact.Key.Item1, contact.Key.Item2, "OnCollisionStay2D", false);
                else if (started)
                    Send(contact.Key.Item1, contact.Key.Item2, "OnTriggerEnter2D", true);
            }
            return true;
        }

        private static IEnumerable<Collider2D> Colliders(int layerMask)
        {
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (collider.enabled && collider.gameObject.activeInHierarchy && (layerMask & (1 << collider.gameObject.layer)) != 0)
                    yield return collider;
            }
        }

        private static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit)
        {
            if (direction == 0)
                return origin >= min && origin <= max;
            float near = (min - origin) / direction, far = (max - origin) / direction;
            if (near > far)
                (near, far) = (far, near);
            enter = Mathf.Max(enter, near);
            exit = Mathf.Min(exit, far);
            return enter <= exit;
        }

        private static bool Touching(List<Bounds> first, List<Bounds> second)
        {
            foreach (Bounds a in first)
            {
                foreach (Bounds b in second)
                {
                    if (a.min.x <= b.max.x + Touch && b.min.x <= a.max.x + Touch && a.min.y <= b.max.y + Touch && b.min.y <= a.max.y + Touch)
                        return true;
                }
            }
            return false;
        }

        private static void Send(Collider2D a, Collider2D b, string message, bool trigger)
        {
            SendTo(a, b, message, trigger);
            SendTo(b, a, message, trigger);
        }

        private static void SendTo(Collider2D self, Collider2D other, string message, bool trigger)
        {
            if (self.gameObject.activeInHierarchy)
                self.gameObject.SendMessage(message, trigger ? other : new Collision2D(other, self), SendMessageOptions.DontRequireReceiver);
        }
    }
}
