// A plain stand-in for the Unity engine: objects, components and the scene's hierarchy. It draws
// nothing; components only hold their values.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /***Base of all that the engine owns; once destroyed it compares equal to null***/
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return a && b ? ReferenceEquals(a, b) : (bool)a == (bool)b;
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

        /***The object and its children leave at the end of the frame***/
        public static void Destroy(Object obj)
        {
            // Only GameObjects are queued. Unlike Unity, destroying a component or any other
            // Object does nothing.
            if (obj is GameObject go)
            {
                Engine.doomed.Add(go);
            }
        }

        /// <summary>
        /// Unity accepts a component here and keeps its GameObject. In this stub, anything but a
        /// GameObject fails the cast and throws.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            return Engine.Active().Select(go => go.GetComponent<T>()).FirstOrDefault(c => c);
        }

        public static GameObject Instantiate(GameObject original)
        {
            return Instantiate(original, original.transform.position, original.transform.rotation);
        }

        /***Returns an active copy, with its children and components, whose Awake runs at once***/
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Copy(original, null);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // Unlike Unity, which keeps the original's active state, the copy is always made
            // active, so copying an inactive prefab wakes its scripts.
            copy.SetActive(true);
            return copy;
        }

        private static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.rotation = original.transform.rotation;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                // This is a shallow copy, unlike Unity: arrays and lists are shared with the
                // original, and references into the original's hierarchy are not remapped. The
                // awoken and started flags also carry over, so a copy of an already woken script
                // gets no Awake or Start.
                Component clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        internal bool kept;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        /***Finds an active object by name***/
        public static GameObject Find(string name)
        {
            return Engine.Active().FirstOrDefault(go => go.name == name);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (activeInHierarchy && !Engine.loading)
            {
                Engine.Wake(this);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        /***Awake runs for the object's scripts when it first becomes active***/
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (activeInHierarchy && !Engine.loading)
            {
                Engine.Wake(this);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /***Scripts: their message methods are found by name and called by the Engine***/
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time)
        {
            Engine.Schedule(this, time, () => Engine.Send(this, methodName));
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Step(this, routine);
        }
    }

    /***World position is the parent's position plus the local one; rotation and scale stay local***/
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        /***Keeps the world position***/
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            position = world;
        }

        /***Finds a direct child, inactive ones too***/
        public Transform Find(string name)
        {
            return children.FirstOrDefault(child => child.name == name);
        }

        public void Translate(Vector3 translation)
        {
            localPosition += translation;
        }

        public void Rotate(float x, float y, float z)
        {
            rotation.eulerAngles += new Vector3(x, y, z);
        }
    }
}
