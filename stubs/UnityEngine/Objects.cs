// A plain stand-in for the Unity engine, not Unity: scene objects and their components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Only tests for null; Unity's bool operator also gives false for an object that has been
        /// destroyed.
        /// </summary>
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            PlayerLoop.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        internal bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only this object's own behaviours get OnEnable, and deactivating calls no OnDisable;
        /// Unity also enables the behaviours of active children and calls OnDisable when an object
        /// is deactivated.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeSelf;
            activeSelf = value;
            if (value && !was && activeInHierarchy)
                foreach (var b in components.OfType<MonoBehaviour>().ToArray())
                    b.Call("OnEnable");
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            // As Unity's serializer does for scene objects, a public list left null starts empty.
            foreach (var field in typeof(T).GetFields())
                if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) && field.GetValue(component) == null)
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                PlayerLoop.behaviours.Add(behaviour);
                if (activeInHierarchy)
                    behaviour.Call("OnEnable");
            }
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public static GameObject FindGameObjectWithTag(string tag) => PlayerLoop.objects.Find(o => o.tag == tag && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string methodName, float time) => PlayerLoop.invokes.Add((this, methodName, Time.timeSinceLevelLoad + time));

        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    /// <summary>Position without rotation: world position is the parent's plus localPosition.</summary>
    public class Transform : Component
    {
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        /// <summary>
        /// A plain field, not linked to up or to any rotation; in Unity, setting forward rotates
        /// the transform.
        /// </summary>
        public Vector3 forward = new Vector3(0, 0, 1);
        public Vector3 up = new Vector3(0, 1, 0);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => parent ? parent.position + localPosition : localPosition;
            set => localPosition = parent ? value - parent.position : value;
        }

        public int childCount => children.Count;

        public Transform Find(string name) => children.Find(c => c.name == name);

        public Transform GetChild(int index) => children[index];
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Component
    {
        public Material[] materials = new Material[0];
    }

    /// <summary>A blank placeholder: no geometry.</summary>
    public class Mesh : Object
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    /// <summary>Looks straight down; one screen unit is one world unit.</summary>
    public class Camera : Component
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var p = transform.position;
            return new Vector3(p.x + position.x, p.y - position.z, p.z + position.y);
        }
    }
}
