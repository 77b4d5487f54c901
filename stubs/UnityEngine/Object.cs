// Stand-in for the Unity engine's scene objects (not the engine): objects, components and
// behaviours, with only the members that the HUD and the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Object {
        public string name;
        internal bool destroyed;

        // True in a condition while the object exists.
        public static implicit operator bool(Object o) {
            return o is not null && !o.destroyed;
        }

        public override string ToString() {
            return name;
        }

        public static T FindObjectOfType<T>() where T : Object {
            return PlayerLoop.objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component {
        // No parents here, so the local position is the position.
        public Vector3 position;
        public Vector3 localPosition { get { return position; } set { position = value; } }
    }

    public class Behaviour : Component {
        public bool enabled = true;
        internal bool started;
    }

    public class MonoBehaviour : Behaviour {
        /// <summary>
        /// Returns nothing here, whereas Unity's StartCoroutine returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) {
            PlayerLoop.Step(routine);
        }

        public void Invoke(string methodName, float time) {
            PlayerLoop.invokes.Add((this, methodName, PlayerLoop.now + time));
        }
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;
        /// <summary>
        /// With no parents this always equals activeSelf. In Unity an inactive parent also makes it
        /// false.
        /// </summary>
        public bool activeInHierarchy { get { return activeSelf; } }
        public Transform transform { get; }

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            PlayerLoop.objects.Add(this);
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type) {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            return component;
        }

        // Calls OnEnable or OnDisable on the enabled behaviours when the state changes.
        public void SetActive(bool value) {
            if (activeSelf == value)
                return;
            activeSelf = value;
            foreach (var b in components.OfType<Behaviour>().Where(b => b.enabled).ToList())
                PlayerLoop.Call(b, value ? "OnEnable" : "OnDisable");
        }

        public void SendMessage(string methodName, object value) {
            foreach (var c in components.ToList())
                PlayerLoop.Call(c, methodName, value);
        }
    }
}
