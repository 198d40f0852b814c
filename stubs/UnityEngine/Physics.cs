// A stand-in for the Unity engine: box colliders, triggers, raycasts, the character controller,
// rigidbodies and the nav agent, each stepped once a fixed step (../shared/host.md).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    // An axis-aligned box of this size, centred on its object's world position.
    public class Collider : Behaviour {
        public Vector3 size = new Vector3(1f, 1f, 1f);
    }

    public class MeshCollider : Collider {
    }

    public class CharacterController : Collider {
        /// <summary>
        /// The ground in this stub is just the plane y = 0: Move drops every motion below it and
        /// ignores every collider, while Unity's controller collides with scene geometry and sets
        /// isGrounded from the last Move.
        /// </summary>
        public bool isGrounded { get { return transform.position.y <= 0f; } }

        public void Move(Vector3 motion) {
            Vector3 p = transform.position + motion;
            p.y = MathF.Max(p.y, 0f);
            transform.position = p;
        }
    }

    public class Rigidbody : Component {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity;

        /// <summary>
        /// The mass is ignored here and a fixed 0.02 step is used; Unity divides the force by the
        /// body's mass.
        /// </summary>
        public void AddForce(Vector3 force) { velocity = velocity + force * 0.02f; }
    }

    public class NavMeshAgent : Behaviour {
        public float speed;
        internal bool going, stopped;
        Vector3 goal;

        public Vector3 destination {
            get { return goal; }
            set {
                goal = value;
                going = true;
            }
        }

        public void SetDestination(Vector3 target) { destination = target; }

        public void Stop() { stopped = true; }

        public void Resume() { stopped = false; }
    }

    public static class Physics {
        internal static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

        /// <summary>
        /// Every collider is tested as an unrotated box, and a ray starting inside one hits it at
        /// its origin, while Unity's raycast skips colliders that contain the origin.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            bool found = false;
            foreach (Collider c in Colliders()) {
                float near = 0f, far = nearest;
                for (int i = 0; i < 3; i++) {
                    float o = ray.origin[i], d = ray.direction[i];
                    float low = c.transform.position[i] - c.size[i] / 2f, high = low + c.size[i];
                    if (d == 0f) {
                        far = o < low || o > high ? -1f : far;
                    } else {
                        near = MathF.Max(near, MathF.Min((low - o) / d, (high - o) / d));
                        far = MathF.Min(far, MathF.Max((low - o) / d, (high - o) / d));
                    }
                }
                if (near <= far) {
                    nearest = near;
                    found = true;
                    hitInfo.point = ray.origin + ray.direction * near;
                    hitInfo.transform = c.transform;
                }
            }
            return found;
        }

        static Collider[] Colliders() { return Engine.all.OfType<Collider>().Where(c => c.Live).ToArray(); }

        static bool Overlap(Collider a, Collider b) {
            Vector3 pa = a.transform.position, pb = b.transform.position;
            for (int i = 0; i < 3; i++) {
                if (MathF.Abs(pa[i] - pb[i]) >= (a.size[i] + b.size[i]) / 2f) {
                    return false;
                }
            }
            return true;
        }

        internal static void Step() {
            float dt = Time.deltaTime;
            foreach (Rigidbody r in Engine.all.OfType<Rigidbody>().Where(r => !r.isKinematic && r.gameObject.Live)) {
                if (r.useGravity) {
                    r.velocity.y -= 9.81f * dt;
                }
                r.transform.position += r.velocity * dt;
            }
            foreach (NavMeshAgent a in Engine.all.OfType<NavMeshAgent>().Where(a => a.going && !a.stopped && a.Live)) {
                Vector3 way = a.destination - a.transform.position;
                float step = a.speed * dt;
                a.transform.position = way.magnitude <= step ? a.destination : a.transform.position + way * (step / way.magnitude);
            }
            Collider[] live = Colliders();
            HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < live.Length; i++) {
                for (int j = i + 1; j < live.Length; j++) {
                    if (live[i].gameObject != live[j].gameObject && Overlap(live[i], live[j])) {
                        now.Add(Tuple.Create(live[i], live[j]));
                    }
                }
            }
            // Trigger messages are sent for every overlapping pair of colliders on different
            // objects, with no isTrigger or Rigidbody check, unlike Unity.
            foreach (Tuple<Collider, Collider> pair in touching.Where(p => !now.Contains(p) && live.Contains(p.Item1) && live.Contains(p.Item2))) {
                Tell(pair, "OnTriggerExit");
            }
            foreach (Tuple<Collider, Collider> pair in now) {
                Tell(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            }
            touching = now;
        }

        static void Tell(Tuple<Collider, Collider> pair, string message) {
            Engine.Send(pair.Item1.gameObject.components, message, pair.Item2);
            Engine.Send(pair.Item2.gameObject.components, message, pair.Item1);
        }
    }
}
