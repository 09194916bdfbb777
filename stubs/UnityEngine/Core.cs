// Stand-in for the Unity engine (UnityEngine): objects, components, their lifecycle, Instantiate, coroutines and the
// transform tree. Not the real engine: plain C# that runs the game's scripts in the order Unity would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objName = "";
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public static implicit operator bool(Object o) { return o != null; }

        public static T Instantiate<T>(T original) where T : Object { return Host.copy(original, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Host.copy(original, parent, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // The rotation argument is dropped in this stub, while Unity gives the copy that
            // rotation.
            return Host.copy(original, null, position);
        }

        /// <summary>Destroys at the end of the frame.</summary>
        public static void Destroy(Object obj) { Host.doomed.Add(obj); }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            // Neither branch sends OnDestroy in this stub, unlike Unity, which calls it on each
            // awoken script it destroys.
            if (obj is GameObject go)
            {
                Host.deactivate(go);
                go.transform.parentT?.children.Remove(go.transform);
                foreach (var o in Host.tree(go))
                {
                    o.destroyed = true;
                    Host.objects.Remove(o);
                    foreach (var c in o.components)
                    {
                        c.destroyed = true;
                        Host.live.Remove(c);
                    }
                }
            }
            else if (obj is Component c)
            {
                Host.disable(c);
                c.destroyed = true;
                c.go.components.Remove(c);
                Host.live.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            var t = (obj as GameObject)?.transform ?? (obj as Component).transform;
            while (t.parentT != null)
            {
                t = t.parentT;
            }
            t.go.kept = true;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool self = true, asset, kept;

        public Transform transform { get; internal set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { go = this };
            components.Add(transform);
            Host.objects.Add(this);
            Host.live.Add(transform);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components)
            {
                AddComponent(t);
            }
        }

        public bool activeSelf { get { return self; } }
        public bool activeInHierarchy
        {
            get { return self && (transform.parentT == null ? !asset : transform.parentT.go.activeInHierarchy); }
        }
        public bool active { get { return activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (self == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            self = value;
            Host.changed(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.type) == null)
                {
                    AddComponent(r.type);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            if (c is Transform t)
            {
                // A RectTransform takes the place of the plain Transform in the tree.
                var old = transform;
                t.localPosition = old.localPosition;
                t.localScale = old.localScale;
                t.parentT = old.parentT;
                t.children = old.children;
                if (t.parentT != null)
                {
                    t.parentT.children[t.parentT.children.IndexOf(old)] = t;
                }
                foreach (var child in t.children)
                {
                    child.parentT = t;
                }
                components[0] = t;
                Host.live.Remove(old);
                transform = t;
            }
            else
            {
                components.Add(c);
            }
            Host.live.Add(c);
            c.added();
            if (Host.suspend == 0 && activeInHierarchy)
            {
                Host.enable(c);
            }
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        /// <summary>
        /// A message that no component answers is passed over silently in this stub, while Unity by
        /// default logs an error when a message has no receiver.
        /// </summary>
        public void SendMessage(string method, object arg = null)
        {
            foreach (var c in components.ToArray())
            {
                Host.send(c, method, arg);
            }
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name)
        {
            // The name is compared whole here, while Unity reads a name containing a slash as a
            // path through the hierarchy.
            return Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, on;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }

        public void SendMessageUpwards(string method, object arg = null)
        {
            for (var t = transform; t != null; t = t.parentT)
            {
                t.go.SendMessage(method, arg);
            }
        }

        /// <summary>Called by AddComponent once the component is attached, before Awake.</summary>
        internal virtual void added() { }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                if (value && awoken && go.activeInHierarchy)
                {
                    Host.enable(this);
                }
                else if (!value)
                {
                    Host.disable(this);
                }
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // A routine starts even on an inactive object in this stub, unlike Unity, which logs
            // an error and does not start it.
            var c = new Coroutine { routine = routine, owner = this };
            Host.routines.Add(c);
            if (!Host.step(c))
            {
                Host.routines.Remove(c);
            }
            return c;
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal float until;
        internal int frame = -1;
    }

    /// <summary>Position and scale only: nothing in the game rotates.</summary>
    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        internal Vector3 lossyScale
        {
            get
            {
                var p = parentT == null ? Vector3.one : parentT.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set
            {
                if (parentT == null)
                {
                    localPosition = value;
                    return;
                }
                var s = parentT.lossyScale;
                var d = value - parentT.position;
                localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var s = lossyScale;
            return position + new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
        }

        public Transform parent { get { return parentT; } set { SetParent(value); } }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            bool was = go.activeInHierarchy;
            var world = position;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
            Host.changed(go, was);
        }

        public Transform GetChild(int index) { return children[index]; }
        public int childCount { get { return children.Count; } }
    }

    public class RectTransform : Transform { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class ExecuteInEditMode : Attribute { }
    public class HideInInspector : Attribute { }
    public class RuntimeInitializeOnLoadMethod : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class Header : Attribute
    {
        public Header(string header) { }
    }

    public class Space : Attribute
    {
        public Space(float height) { }
    }
}
