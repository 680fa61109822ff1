// A plain stand-in for the Unity engine's player loop, written from this project's calls; not
// Unity's code. Engine.Step runs one frame: Start, physics, triggers, Update, then coroutines.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal readonly IEnumerator routine;
        internal int yieldFrame;
        internal double resumeTime;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }
    }

    public static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        private static readonly HashSet<(Collider zone, Collider other)> inside = new HashSet<(Collider, Collider)>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static int frame;
        private static double time;

        // Forgets every object, as loading an empty scene does.
        public static void NewScene()
        {
            objects.Clear();
            started.Clear();
            inside.Clear();
            coroutines.Clear();
            frame = 0;
            time = 0;
        }

        public static void Step(float deltaTime)
        {
            frame++;
            time += deltaTime;
            Time.deltaTime = deltaTime;

            foreach (MonoBehaviour behaviour in Behaviours().Where(Runs))
            {
                if (started.Add(behaviour))
                {
                    Call(behaviour, "Start");
                }
            }

            // Bodies move only by their set velocity, with no gravity and no collisions, whereas a
            // Unity Rigidbody falls under gravity by default.
            foreach (GameObject gameObject in objects)
            {
                Rigidbody body = gameObject.GetComponent<Rigidbody>();
                if (body != null)
                {
                    gameObject.transform.position += body.linearVelocity * deltaTime;
                }
            }

            List<GameObject> scene = objects.ToList();
            // Only the other object's position point is tested against the box, and neither side
            // needs a Rigidbody. Unity tests whole collider volumes and sends trigger messages
            // only when one of the pair has a Rigidbody. No OnTriggerExit is ever sent, unlike
            // Unity, so leaving only clears the pair.
            foreach (GameObject zone in scene)
            {
                BoxCollider box = zone.GetComponent<BoxCollider>();
                if (box == null || !box.isTrigger)
                {
                    continue;
                }
                Vector3 min = zone.transform.position + box.center - box.size * 0.5f;
                Vector3 max = zone.transform.position + box.center + box.size * 0.5f;
                foreach (GameObject other in scene)
                {
                    Collider collider = other.GetComponent<Collider>();
                    if (other == zone || collider == null)
                    {
                        continue;
                    }
                    Vector3 p = other.transform.position;
                    bool isInside = p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
                    if (!isInside)
                    {
                        inside.Remove((box, collider));
                    }
                    else if (inside.Add((box, collider)))
                    {
                        // Sent to disabled behaviours too, as Unity does.
                        foreach (MonoBehaviour behaviour in zone.components.OfType<MonoBehaviour>().ToList())
                        {
                            Call(behaviour, "OnTriggerEnter", collider);
                        }
                    }
                }
            }

            foreach (MonoBehaviour behaviour in Behaviours().Where(Runs))
            {
                Call(behaviour, "Update");
            }

            // Routines go on even when their object is made inactive, whereas Unity stops them.
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutines.Contains(coroutine) && coroutine.yieldFrame < frame && time >= coroutine.resumeTime)
                {
                    Resume(coroutine);
                }
            }
        }

        // Calls OnDrawGizmos on each behaviour, as the Scene view does.
        public static void DrawGizmos()
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                Call(behaviour, "OnDrawGizmos");
            }
        }

        internal static void Add(GameObject gameObject)
        {
            objects.Add(gameObject);
        }

        // Runs the routine at once up to its first yield, as Unity does.
        internal static Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            coroutines.Add(coroutine);
            Resume(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine coroutine)
        {
            coroutines.Remove(coroutine);
        }

        private static void Resume(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            coroutine.yieldFrame = frame;
            coroutine.resumeTime = time + (coroutine.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        private static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour.enabled && behaviour.gameObject.activeSelf;
        }

        // Finds private methods by name, as Unity finds its messages.
        private static void Call(MonoBehaviour behaviour, string method, params object[] args)
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            MethodInfo info = behaviour.GetType().GetMethod(method, flags);
            info?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}
