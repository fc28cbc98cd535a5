// Stands in for Unity's engine (not the real engine): GameObject, a named holder of components in a Transform tree.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true, keep, template;
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string _name)
        {
            name = _name;
            var t = new Transform();
            t.go = this;
            components.Add(t);
            Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        /// <summary>
        /// A tree whose root is marked template counts as inactive here, and Unity's GameObject has
        /// no such mark.
        /// </summary>
        public bool activeInHierarchy { get { return ActiveChain && !transform.root.gameObject.template; } }

        internal bool ActiveChain
        {
            get
            {
                for (var t = transform; (object)t != null; t = t.parentT)
                    if (!t.gameObject.activeSelfFlag) return false;
                return true;
            }
        }

        public void SetActive(bool _value)
        {
            if (activeSelfFlag == _value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = _value;
            Engine.Transition(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type _type)
        {
            var made = new List<Component>();
            var c = Engine.Attach(this, _type, new List<Type>(), made);
            Engine.Woken(made);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type _type)
        {
            foreach (var c in components) if (_type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (c is T) list.Add((T)(object)c);
            return list.ToArray();
        }
        public T[] GetComponentsInChildren<T>(bool _includeInactive = false)
        {
            var list = new List<T>();
            Collect(transform, _includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(Transform _t, bool _inactive, List<T> _list)
        {
            if (!_inactive && !_t.gameObject.ActiveChain) return;
            foreach (var c in _t.gameObject.components) if (c is T) _list.Add((T)(object)c);
            foreach (var child in _t.children.ToArray()) Collect(child, _inactive, _list);
        }

        // Calls the method of that name on every MonoBehaviour here, at any visibility, with the value if it takes one.
        public void SendMessage(string _methodName, object _value = null)
        {
            if (!activeInHierarchy) return;
            // A method name that no behaviour defines is skipped silently here, while Unity's
            // default RequireReceiver option logs an error.
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour && !c.dead) Engine.Send(c, _methodName, _value);
        }

        /// <summary>
        /// Compares whole names only, while Unity also reads a name that holds / as a path down the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string _name)
        {
            foreach (var go in Engine.objects)
                if (!go.dead && go.name == _name && go.activeInHierarchy) return go;
            return null;
        }
    }
}
