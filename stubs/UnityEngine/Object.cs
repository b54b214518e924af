// Stand-in of the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour and the attributes.
// A real scene graph with Unity's lifecycle; scenes and prefabs are not written, so objects that stand for
// them are blank placeholders (see Engine.cs and shared/DESIGN.md).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        public static Object Instantiate(Object original) { return Engine.Copy(original); }
        public static void Destroy(Object obj) { Engine.DestroyLater(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj) { Engine.KeepOnLoad(obj); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        /// <summary>Stands for what a scene or prefab would hold: lookups on it fill what is missing.</summary>
        internal bool placeholder;
        /// <summary>A prefab from Resources: not in the scene, gets no messages.</summary>
        internal bool prefab;
        internal bool keepOnLoad;

        public GameObject(string name) : this(name, false, false) { }

        internal GameObject(string name, bool placeholder, bool prefab)
        {
            this.name = name;
            this.placeholder = placeholder;
            this.prefab = prefab;
            new Transform().Attach(this);
            if (!prefab) Engine.roots.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public int layer { get; set; }
        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfValue) return false;
                return !destroyed;
            }
        }

        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        /// <summary>
        /// Setting false only clears the flag: no OnDisable is sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelfValue = value;
            if (value) Engine.AwakeTree(this);
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (Transform t in transform.Descendants(true)) t.gameObject.activeSelfValue = state;
            if (state) Engine.AwakeTree(this);
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            // On a placeholder a missing component is added and returned, unlike Unity, whose
            // GetComponent gives null when there is none.
            if (placeholder && !destroyed) return AddComponent(Engine.Concrete(type));
            return null;
        }

        /// <summary>The components there are of that type (none is added on a placeholder).</summary>
        public T[] GetComponents<T>() where T : Component
        {
            return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.type != null && FindComponent(r.type) == null) AddComponent(r.type);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            if (placeholder) Engine.FillPlaceholders(c);
            Engine.Added(c);
            return c;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        /// <summary>Calls the named message on every behaviour of this object, as Unity's SendMessage.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) Engine.Call((MonoBehaviour)c, methodName, value);
        }

        public static GameObject Find(string name) { return Engine.FindPath(name); }
    }

    public class Component : Object
    {
        GameObject owner;

        internal void Attach(GameObject go)
        {
            owner = go;
            go.components.Add(this);
        }

        public override string name { get { return owner.name; } set { owner.name = value; } }
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }

        public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (Transform t in transform.Descendants(false))
                foreach (Component c in t.gameObject.components)
                    if (c is T && !c.destroyed) list.Add((T)c);
            return list.ToArray();
        }

        public Collider collider { get { return owner.GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return owner.GetComponent<Rigidbody>(); } }
        public Renderer renderer { get { return owner.GetComponent<Renderer>(); } }
        public Animation animation { get { return owner.GetComponent<Animation>(); } }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        /// <summary>
        /// Only stores the flag: no OnEnable or OnDisable is sent, as Unity would send.
        /// </summary>
        public bool enabled { get { return _enabled; } set { _enabled = value; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }
}
