// A plain stand-in for the Unity engine, written from this project's calls: the scene objects and
// their components, with only the members that the project uses. It is not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId = 1;
        private readonly int instanceId = nextInstanceId++;

        /// <summary>
        /// A component keeps its own name, null unless set, whereas Unity's Component.name is its
        /// GameObject's name.
        /// </summary>
        public string name { get; set; }

        public int GetInstanceID()
        {
            return instanceId;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// Only the flag changes; Unity would also send OnEnable or OnDisable to the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.StopCoroutine(routine);
        }
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }

        /// <summary>
        /// The vector is stored as given and not normalised, whereas Unity derives forward from the
        /// rotation and always returns a unit vector.
        /// </summary>
        public Vector3 forward { get; set; } = new Vector3(0f, 0f, 1f);

        // Position only: nothing in the project scales or tilts an object.
        public Matrix4x4 localToWorldMatrix => Matrix4x4.Translate(position);

        // Turns forward about the up axis by yAngle degrees, the only turn the project makes.
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            double radians = yAngle * Math.PI / 180.0;
            float cos = (float)Math.Cos(radians);
            float sin = (float)Math.Sin(radians);
            Vector3 f = forward;
            forward = new Vector3(f.x * cos + f.z * sin, f.y, f.z * cos - f.x * sin);
        }
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
    }

    public class Rigidbody : Component
    {
        public Vector3 linearVelocity { get; set; }
    }
}
