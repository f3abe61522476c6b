// A plain stand-in for the Unity engine: the host's loop, timers, 2D physics and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /***What the host calls: it loads scenes and runs frames of 1/60 s on game time***/
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static float time;
        internal static readonly HashSet<GameObject> doomed = new HashSet<GameObject>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static string sceneToLoad;
        internal static bool loading;
        private static readonly List<(MonoBehaviour owner, float due, Action act)> timers = new List<(MonoBehaviour, float, Action)>();
        private static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static int frame, fixedSteps;
        private const float fixedStep = 0.02f;

        /***Destroys every object and starts game time again***/
        public static void Reset()
        {
            objects.ToList().ForEach(Kill);
            doomed.Clear();
            timers.Clear();
            touching.Clear();
            pressed.Clear();
            sceneToLoad = null;
            frame = fixedSteps = 0;
            time = 0;
        }

        /***Destroys every object not kept by DontDestroyOnLoad and builds the named scene***/
        public static void Load(string scene)
        {
            sceneToLoad = null;
            objects.Where(go => go.transform.parent == null && !go.kept).ToList().ForEach(Kill);
            loading = true;
            scenes[scene]();
            loading = false;
            Active().ForEach(Wake);
        }

        /***The key counts as pressed down in the next frame***/
        public static void Press(KeyCode key)
        {
            pressed.Add(key);
        }

        /***Runs the loop, frame after frame, for the given span of game time***/
        public static void Run(float seconds)
        {
            // Unlike Unity, frames are a fixed 1/60 s of game time, not real time. Run(1.7f)
            // rounds 102 to 102 frames, and a span under 1/120 s runs none.
            for (int frames = (int)Math.Round(seconds * 60); frames > 0; frames--)
            {
                Frame();
            }
        }

        private static void Frame()
        {
            time = ++frame / 60f;
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            while ((fixedSteps + 1) * fixedStep <= time + 1e-4f)
            {
                fixedSteps++;
                Behaviours().Where(b => b.started).ToList().ForEach(b => Send(b, "FixedUpdate"));
                Physics();
            }
            Behaviours().Where(b => b.started).ToList().ForEach(b => Send(b, "Update"));
            foreach (var timer in timers.Where(t => t.due <= time + 1e-4f).OrderBy(t => t.due).ToList())
            {
                timers.Remove(timer);
                // Invoke timers and coroutine steps stop only when their owner is destroyed.
                // Unlike Unity, a coroutine keeps running after its object is deactivated.
                if (timer.owner)
                {
                    timer.act();
                }
            }
            pressed.Clear();
            doomed.ToList().ForEach(Kill);
            doomed.Clear();
            if (sceneToLoad != null)
            {
                Load(sceneToLoad);
            }
        }

        /***Moves bodies one fixed step, then sends OnTriggerEnter2D for colliders that start to overlap***/
        private static void Physics()
        {
            foreach (Rigidbody2D rb in Active().SelectMany(go => go.components.OfType<Rigidbody2D>()).ToList())
            {
                if (rb.bodyType == RigidbodyType2D.Dynamic)
                {
                    rb.velocity.y -= 9.81f * rb.gravityScale * fixedStep;
                }
                if (rb.bodyType != RigidbodyType2D.Static)
                {
                    rb.transform.position += (Vector3)(rb.velocity * fixedStep);
                    rb.transform.rotation.eulerAngles.z += rb.angularVelocity * fixedStep;
                }
            }
            // Any two enabled circle colliders that overlap get OnTriggerEnter2D, without the
            // Rigidbody2D and trigger flag Unity requires. Other collider shapes are ignored, and
            // there is no OnTriggerExit2D and no collision response.
            List<CircleCollider2D> colliders = Active().SelectMany(go => go.components.OfType<CircleCollider2D>()).Where(c => c.enabled).ToList();
            touching.RemoveWhere(pair => !colliders.Contains(pair.Item1) || !colliders.Contains(pair.Item2));
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    if (((Vector2)a.transform.position - (Vector2)b.transform.position).magnitude > a.radius + b.radius)
                    {
                        touching.Remove((a, b));
                    }
                    else if (touching.Add((a, b)))
                    {
                        SendAll(a.gameObject, "OnTriggerEnter2D", b);
                        SendAll(b.gameObject, "OnTriggerEnter2D", a);
                    }
                }
            }
        }

        internal static List<GameObject> Active()
        {
            return objects.Where(go => go.activeInHierarchy).ToList();
        }

        /// <summary>
        /// enabled is not checked here, so disabled scripts still get Start, FixedUpdate and
        /// Update, which Unity does not send them.
        /// </summary>
        private static List<MonoBehaviour> Behaviours()
        {
            return Active().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
        }

        private static void Kill(GameObject go)
        {
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            objects.Remove(go);
            go.transform.parent?.children.Remove(go.transform);
            go.transform.children.ToList().ForEach(child => Kill(child.gameObject));
        }

        /***Runs Awake once for each script of an active object and its active children***/
        internal static void Wake(GameObject go)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                b.awoken = true;
                // The serializer leaves no serialized array null.
                foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.FieldType.IsArray && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(b) == null)
                    {
                        f.SetValue(b, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    }
                }
                Send(b, "Awake");
            }
            go.transform.children.Where(child => child.gameObject.activeSelf).ToList().ForEach(child => Wake(child.gameObject));
        }

        internal static void Send(MonoBehaviour b, string name, params object[] args)
        {
            if (!methods.TryGetValue((b.GetType(), name), out MethodInfo method))
            {
                method = methods[(b.GetType(), name)] = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        private static void SendAll(GameObject go, string name, params object[] args)
        {
            go.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, name, args));
        }

        internal static void Schedule(MonoBehaviour owner, float delay, Action act)
        {
            timers.Add((owner, time + delay, act));
        }

        /***Runs a coroutine to its next yield: WaitForSeconds, or null for the next frame***/
        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Schedule(owner, routine.Current is WaitForSeconds wait ? wait.seconds : 0.001f, () => Step(owner, routine));
            }
        }
    }
}
