// Stand-in for the Unity engine: axis-aligned box colliders, raycasts and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    /// <summary>The world box is position + center +- size / 2; rotation and scale are not applied.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal Vector3 min
        {
            get { return transform.position + center - size * 0.5f; }
        }

        internal Vector3 max
        {
            get { return transform.position + center + size * 0.5f; }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        internal static readonly HashSet<(BoxCollider trigger, BoxCollider other)> contacts = new HashSet<(BoxCollider, BoxCollider)>();

        /// <summary>
        /// The nearest active collider, trigger or not, that the ray enters within maxDistance; a
        /// box that holds the origin is skipped.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            Vector3 unit = direction * (1f / direction.magnitude);
            BoxCollider nearest = null;
            float nearestDistance = maxDistance;
            foreach (BoxCollider box in Live())
            {
                float distance = Entry(origin, unit, box.min, box.max);
                if (distance > 0 && (distance < nearestDistance || nearest is null && distance == nearestDistance))
                {
                    nearest = box;
                    nearestDistance = distance;
                }
            }
            hitInfo = new RaycastHit { collider = nearest };
            return !(nearest is null);
        }

        /// <summary>The distance at which the ray enters the box; 0 when it starts inside, infinity when it misses.</summary>
        private static float Entry(Vector3 origin, Vector3 direction, Vector3 min, Vector3 max)
        {
            float enter = 0f;
            float exit = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(direction[axis]) < 1e-6f)
                {
                    if (origin[axis] < min[axis] || origin[axis] > max[axis])
                    {
                        return float.PositiveInfinity;
                    }
                    continue;
                }
                float near = (min[axis] - origin[axis]) / direction[axis];
                float far = (max[axis] - origin[axis]) / direction[axis];
                enter = Math.Max(enter, Math.Min(near, far));
                exit = Math.Min(exit, Math.Max(near, far));
            }
            return enter <= exit ? enter : float.PositiveInfinity;
        }

        private static List<BoxCollider> Live()
        {
            return Engine.components.OfType<BoxCollider>().Where(box => box.gameObject.activeInHierarchy).ToList();
        }

        private static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 aMin = a.min, aMax = a.max, bMin = b.min, bMax = b.max;
            for (int axis = 0; axis < 3; axis++)
            {
                if (aMin[axis] >= bMax[axis] || bMin[axis] >= aMax[axis])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Each active trigger tells the MonoBehaviours on its own object which non-trigger
        /// colliders start, go on or stop overlapping it.
        /// </summary>
        internal static void Step()
        {
            List<BoxCollider> live = Live();
            var now = new List<(BoxCollider trigger, BoxCollider other)>();
            // Needs no Rigidbody, ignores trigger-trigger overlaps and messages only the trigger's
            // own object; Unity needs a Rigidbody on one of the pair, also reports two triggers
            // overlapping and sends the messages to both objects.
            foreach (BoxCollider trigger in live.Where(box => box.isTrigger))
            {
                now.AddRange(live.Where(other => !other.isTrigger && Overlap(trigger, other)).Select(other => (trigger, other)));
            }
            var before = contacts.ToList();
            contacts.Clear();
            contacts.UnionWith(now);
            foreach (var pair in now)
            {
                Message(pair.trigger, before.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter", pair.other);
            }
            foreach (var pair in before.Where(pair => !contacts.Contains(pair)))
            {
                Message(pair.trigger, "OnTriggerExit", pair.other);
            }
        }

        private static void Message(BoxCollider trigger, string message, BoxCollider other)
        {
            if (!trigger.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in trigger.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Send(behaviour, message, other);
            }
        }
    }
}
