// A stand-in for Unity's object tree (Object, GameObject, Component, Transform, RectTransform,
// MonoBehaviour), written from what WordCrow calls; not the engine. No rendering, input or editor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Copies the whole hierarchy under parent. References inside it point at the copies;
        /// listeners added at run time are not copied.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = original.Clone(map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component)
                    ((Component)pair.Value).CopyFrom((Component)pair.Key, map);
            copy.transform.SetParent(parent);
            return copy;
        }
    }

    public class GameObject : Object
    {
        private bool active = true;
        private readonly List<Component> components = new List<Component>();

        public Transform transform { get; private set; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name)
        {
            this.name = name;
            // Every object here gets a RectTransform as its transform, where Unity's GameObject
            // constructor adds a plain Transform.
            transform = AddComponent<RectTransform>();
        }

        public void SetActive(bool value)
        {
            active = value;
            if (!value)
                PlayerLoop.StopInactive();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Add(component);
            return component;
        }

        private void Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour)
                PlayerLoop.Register((MonoBehaviour)component);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T)
                    return (T)(object)c;
            return default(T);
        }

        /// <summary>Components of type T on this object and its children, active objects only.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            if (activeInHierarchy)
                Collect(found);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found)
        {
            foreach (Component c in components)
                if (c is T)
                    found.Add((T)(object)c);
            foreach (Transform child in transform.children)
                if (child.gameObject.active)
                    child.gameObject.Collect(found);
        }

        internal GameObject Clone(Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(name);
            copy.active = active;
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (Component c in components)
            {
                if (c == transform)
                    continue;
                Component made = (Component)Activator.CreateInstance(c.GetType());
                copy.Add(made);
                map[c] = made;
            }
            foreach (Transform child in transform.children)
                child.gameObject.Clone(map).transform.SetParent(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        /// <summary>Takes the values of the original on Instantiate; map points at the copies.</summary>
        internal virtual void CopyFrom(Component original, Dictionary<Object, Object> map)
        {
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public void SetParent(Transform p)
        {
            if (parent != null)
                parent.children.Remove(this);
            // Only the parent link changes here, while Unity's SetParent by default adjusts the
            // local position to keep the world position.
            parent = p;
            if (p != null)
                p.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>The anchored positions of this rect and its parents added up.</summary>
        public Vector3 position
        {
            get
            {
                // This adds up anchoredPosition along the parent chain and nothing more, while
                // Unity's world position also depends on anchors, pivot, scale and the canvas, so
                // the values differ from the engine's.
                Vector2 p = parent is RectTransform ? (Vector2)((RectTransform)parent).position : Vector2.zero;
                return new Vector3(p.x + anchoredPosition.x, p.y + anchoredPosition.y, 0);
            }
        }

        internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
        {
            RectTransform o = (RectTransform)original;
            sizeDelta = o.sizeDelta;
            anchoredPosition = o.anchoredPosition;
            pivot = o.pivot;
            localScale = o.localScale;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            PlayerLoop.StartCoroutine(this, routine);
        }

        /// <summary>Copies the fields that the scripts declare, pointing references at the copies.</summary>
        internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
        {
            // Every declared instance field is copied, private ones included, while Unity's
            // Instantiate carries over only serialized fields and leaves the others at their
            // initial values.
            for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(this, Copy(f.GetValue(original), map));
        }

        private static object Copy(object value, Dictionary<Object, Object> map)
        {
            Object found;
            if (value is Object && map.TryGetValue((Object)value, out found))
                return found;
            if (value is Object[])
            {
                Array array = (Array)((Array)value).Clone();
                for (int i = 0; i < array.Length; i++)
                    array.SetValue(Copy(array.GetValue(i), map), i);
                return array;
            }
            return value;
        }
    }
}
