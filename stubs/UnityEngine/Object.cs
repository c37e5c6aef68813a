// Stand-in for the Unity engine: objects, components and the frame loop that runs their scripts.
// It renders nothing and simulates no physics; Engine.Step is the one call that advances a frame.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>Copies the object, its children and its components' fields; the copy is awake.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = original.Copy();
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.Wake();
            return copy;
        }

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        /// <summary>Destroys the object at the end of the frame in which t seconds have passed.</summary>
        public static void Destroy(Object obj, float t)
        {
            Engine.Run(Engine.Doom(obj, t), null);
        }

        /// <summary>Nothing to do: a new scene here is a new start of the game.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>The scripts of the given type on objects active in the hierarchy, oldest first.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        internal virtual void Kill()
        {
            destroyed = true;
        }

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aGone = a is null || a.destroyed, bGone = b is null || b.destroyed;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        bool active = true;
        public string tag = "Untagged";
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public void SetActive(bool value)
        {
            if (Thread.CurrentThread != Engine.mainThread)
            {
                throw new InvalidOperationException("SetActive can only be called from the main thread.");
            }
            active = value;
            Wake();
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Wake();
            return component;
        }

        /// <summary>Calls the method by name on each script of this object.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray())
            {
                script.Call(methodName, value);
            }
        }

        /// <summary>Awake, once, for each script that is now active in the hierarchy.</summary>
        internal void Wake()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().Where(s => !s.awoken).ToArray())
            {
                script.awoken = true;
                script.Call("Awake");
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Wake();
            }
        }

        internal GameObject Copy()
        {
            GameObject copy = new GameObject(name) { tag = tag, active = active };
            copy.transform.position = transform.position;
            copy.transform.rotation = transform.rotation;
            copy.transform.localScale = transform.localScale;
            copy.components.AddRange(components.Select(c => c.Copy(copy)));
            foreach (Transform child in transform.children)
            {
                Transform childCopy = child.gameObject.Copy().transform;
                childCopy.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy);
            }
            return copy;
        }

        internal override void Kill()
        {
            if (destroyed)
            {
                return;
            }
            base.Kill();
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Kill();
            }
            transform.destroyed = true;
            transform.parent?.children.Remove(transform);
            Engine.objects.Remove(this);
            foreach (Component component in components)
            {
                component.destroyed = true;
                if (component is MonoBehaviour script && script.awoken)
                {
                    script.Call("OnDestroy");
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Copy(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        internal Transform parentTransform;
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                gameObject.Wake();
            }
        }

        public Vector3 up => rotation * Vector3.up;

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>The child at a path of names such as "a/b", or null.</summary>
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
            {
                found = found?.children.FirstOrDefault(c => c.gameObject.name == part);
            }
            return found;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        /// <summary>Runs the routine to its first yield now, and on from there in later frames.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Run(routine, this);
        }

        public void Invoke(string methodName, float time)
        {
            StartCoroutine(Later(methodName, time, -1));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            StartCoroutine(Later(methodName, time, repeatRate));
        }

        IEnumerator Later(string methodName, float time, float repeatRate)
        {
            for (float wait = time; wait >= 0; wait = repeatRate)
            {
                yield return new WaitForSeconds(wait);
                Call(methodName);
            }
        }

        /// <summary>Calls a script's method by name, as the engine calls Awake, Start and Update.</summary>
        internal void Call(string methodName, params object[] args)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null && method.GetParameters().Length == args.Length)
            {
                method.Invoke(this, args);
            }
        }

        internal override Component Copy(GameObject owner)
        {
            MonoBehaviour copy = (MonoBehaviour)base.Copy(owner);
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>The frame loop that the engine would run: host/ and the tests call it.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        static List<Routine> routines = new List<Routine>();
        static List<Object> doomed = new List<Object>();
        static ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        internal static Thread mainThread;
        internal static double time;
        internal static int frame;

        /// <summary>Destroys what the last scene left, before the next one is built.</summary>
        public static void LoadScene()
        {
            foreach (GameObject gameObject in objects.ToArray())
            {
                gameObject.Kill();
            }
            routines.Clear();
            doomed.Clear();
            posted.Clear();
            mainThread = Thread.CurrentThread;
        }

        /// <summary>Runs the action on the main thread at the start of the next frame.</summary>
        internal static void Post(Action action)
        {
            posted.Enqueue(action);
        }

        /// <summary>One frame: Start where it has not run, Update, due coroutines, then the destroys.</summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            while (posted.TryDequeue(out Action action))
            {
                action();
            }
            MonoBehaviour[] scripts = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour script in scripts.Where(s => !s.started))
            {
                script.started = true;
                script.Call("Start");
            }
            foreach (MonoBehaviour script in scripts.Where(s => s != null && s.gameObject.activeInHierarchy))
            {
                script.Call("Update");
            }
            foreach (Routine routine in routines.ToArray())
            {
                if (routine.owner is not null && routine.owner.destroyed)
                {
                    routines.Remove(routine);
                }
                else if (routine.frame < frame && routine.due <= time && !routine.Next())
                {
                    routines.Remove(routine);
                }
            }
            while (doomed.Count > 0)
            {
                Object gone = doomed[0];
                doomed.RemoveAt(0);
                gone.Kill();
            }
            frame++;
        }

        internal static void Run(IEnumerator body, MonoBehaviour owner)
        {
            Routine routine = new Routine { body = body, owner = owner };
            if (routine.Next())
            {
                routines.Add(routine);
            }
        }

        internal static IEnumerator Doom(Object obj, float t)
        {
            if (t > 0)
            {
                yield return new WaitForSeconds(t);
            }
            doomed.Add(obj);
        }

        class Routine
        {
            public IEnumerator body;
            public MonoBehaviour owner;
            public double due;
            public int frame;

            // Runs to the next yield; a wait, even of 0 seconds, resumes no sooner than a later frame.
            public bool Next()
            {
                if (!body.MoveNext())
                {
                    return false;
                }
                due = time + ((body.Current as WaitForSeconds)?.seconds ?? 0);
                frame = Engine.frame;
                return true;
            }
        }
    }
}
