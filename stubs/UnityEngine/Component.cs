// Stands in for Unity's engine (not the real engine): Component, Behaviour, MonoBehaviour and the Transform tree.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type _type) { return go.GetComponent(_type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>(bool _includeInactive = false) { return go.GetComponentsInChildren<T>(_includeInactive); }
        public void SendMessage(string _methodName, object _value = null) { go.SendMessage(_methodName, _value); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                var mb = this as MonoBehaviour;
                if (mb == null || !mb.awoken || dead) return;
                if (value && !mb.live && go.activeInHierarchy) { mb.live = true; Engine.Send(mb, "OnEnable"); }
                else if (!value && mb.live) { mb.live = false; Engine.Send(mb, "OnDisable"); }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        public Coroutine StartCoroutine(IEnumerator _routine)
        {
            if (_routine == null) throw new ArgumentNullException("routine");
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartRoutine(this, _routine);
        }

        public void StopCoroutine(IEnumerator _routine) { Engine.StopRoutines(r => r.owner == this && r.first == _routine); }

        public void Invoke(string _methodName, float _time) { Engine.AddTimer(this, _methodName, _time); }
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localScaleV = Vector3.one;
        Quaternion rotationQ = Quaternion.identity;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get { return localScaleV; } set { localScaleV = value; } }
        public Vector3 eulerAngles { get; set; }
        /// <summary>
        /// Rotation is stored apart from eulerAngles in this stub, so setting one leaves the other
        /// unchanged; in Unity both describe the same rotation.
        /// </summary>
        public Quaternion rotation { get { return rotationQ; } set { rotationQ = value; } }
        public Vector3 position
        {
            // World position here is the local position plus the parent's world position; parent
            // rotation and scale are ignored, unlike Unity.
            get { return (object)parentT == null ? localPosition : parentT.position + localPosition; }
            set { localPosition = (object)parentT == null ? value : value - parentT.position; }
        }

        public Transform parent
        {
            get { return parentT; }
            set
            {
                bool was = go.activeInHierarchy;
                var world = position;
                SetParentCore(value);
                position = world;
                Engine.Transition(go, was);
            }
        }

        internal void SetParentCore(Transform _parent)
        {
            if ((object)parentT != null) parentT.children.Remove(this);
            parentT = _parent;
            if ((object)_parent != null) _parent.children.Add(this);
        }

        public Transform root { get { var t = this; while ((object)t.parentT != null) t = t.parentT; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int _index) { return children[_index]; }

        public Transform Find(string _name)
        {
            var t = this;
            foreach (var part in _name.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if ((object)t == null) return null;
            }
            return t;
        }

        public void SetSiblingIndex(int _index)
        {
            if ((object)parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(Math.Max(0, Math.Min(_index, parentT.children.Count)), this);
        }

        public void Translate(Vector3 _translation) { position = position + _translation; }
    }
}
