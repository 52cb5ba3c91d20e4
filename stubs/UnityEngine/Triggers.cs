/*
 * Stand-in for Unity's trigger events, which these machines have no physics engine to raise. Once
 * a frame, before Update, every pair of colliders on active objects in which one collider is a
 * trigger and one of the two objects (or a parent) has a Rigidbody is tested by the overlap of
 * their bounds: a pair that begins to overlap gets OnTriggerEnter(Collider), one that goes on
 * overlapping OnTriggerStay(Collider), one that stops OnTriggerExit(Collider), on the behaviours
 * of both objects, each given the other collider, as Unity sends them.
 * Left out: collider shapes (a collider is its bounds, the box of its transform), collisions
 * (OnCollision*), forces, gravity and kinematics of a Rigidbody, layers, and OnTriggerExit for a collider
 * that is deactivated or destroyed while it overlaps.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Marks an object whose colliders raise trigger events; nothing moves it.</summary>
    public class Rigidbody : Component
    {
    }

    internal static class Triggers
    {
        private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            touching.Clear();
        }

        /// <summary>Tests every pair that can raise trigger events and sends the events of the frame.</summary>
        internal static void Step()
        {
            Collider[] colliders = Engine.AllGameObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Collider>()).ToArray();
            bool[] body = colliders.Select(c => c.GetComponentInParent<Rigidbody>() != null).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || !(body[i] || body[j]) || a.gameObject == b.gameObject) continue;
                    if (Overlap(a.bounds, b.bounds)) now.Add((a, b));
                }
            }
            foreach ((Collider a, Collider b) in touching.ToArray())
            {
                if (now.Contains((a, b)) || a == null || b == null) continue;
                Send(a, b, "OnTriggerExit");
            }
            foreach ((Collider a, Collider b) in now)
            {
                Send(a, b, touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter");
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        private static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 d = a.center - b.center;
            Vector3 reach = (a.size + b.size) * 0.5f;
            return Mathf.Abs(d.x) <= Mathf.Abs(reach.x) && Mathf.Abs(d.y) <= Mathf.Abs(reach.y) && Mathf.Abs(d.z) <= Mathf.Abs(reach.z);
        }

        private static void Send(Collider a, Collider b, string message)
        {
            foreach (MonoBehaviour mb in a.GetComponents<MonoBehaviour>()) Engine.Message(mb, message, b);
            foreach (MonoBehaviour mb in b.GetComponents<MonoBehaviour>()) Engine.Message(mb, message, a);
        }
    }
}
