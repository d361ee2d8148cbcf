// Stand-in for Unity's GameObject: components, activity, tags, messages by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        internal bool assetRoot;
        private bool _activeSelf = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.Attach(this);
            this.components.Add(transform);
            EngineLoop.GameObjects.Add(this);
            foreach (var type in components.Where(t => t != typeof(RectTransform) && t != typeof(Transform)))
            {
                AddComponent(type);
            }
        }

        public Transform transform { get; internal set; }
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => _activeSelf;
        public bool isAsset => transform.root.gameObject.assetRoot;

        public bool activeInHierarchy =>
            !destroyed && _activeSelf && !isAsset &&
            (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            var before = EngineLoop.ActiveStates(this);
            _activeSelf = value;
            EngineLoop.ApplyActivation(before);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>
        /// Returns an empty array for a tag that is not defined, unlike Unity, which throws a
        /// UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            EngineLoop.GameObjects.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray();

        /// <summary>
        /// Matches the name only, so a path such as "a/b" finds nothing here, unlike Unity, which
        /// also accepts a slash-separated path.
        /// </summary>
        public static GameObject Find(string name) =>
            EngineLoop.GameObjects.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.name == name);

        public T GetComponent<T>() => transform.GetComponent<T>();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponents<T>() => transform.GetComponents<T>();
        public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

        public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            }

            if (type == typeof(RectTransform))
            {
                if (transform is RectTransform rect) return rect;
                var replacement = new RectTransform();
                replacement.Attach(this);
                replacement.TakeOver(transform);
                components[components.IndexOf(transform)] = replacement;
                transform = replacement;
                return replacement;
            }

            var component = (Component) Activator.CreateInstance(type, true);
            Cloner.InitSerializedDefaults(component);
            component.Attach(this);
            components.Add(component);
            EngineLoop.Register(component);
            if (activeInHierarchy) EngineLoop.Activate(component);
            return component;
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                EngineLoop.Send(behaviour, methodName, value == null ? null : new[] {value});
            }
        }
    }
}
