// Stands in for Unity's engine (not the real engine): Object, the base of scene objects and assets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideAndDontSave = 61 }

    public class Object
    {
        internal bool dead;
        string _name = "";
        public HideFlags hideFlags;

        public string name
        {
            get { var c = this as Component; return (object)c != null ? c.gameObject._name : _name; }
            set { var c = this as Component; if ((object)c != null) c.gameObject._name = value; else _name = value; }
        }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object _other) { return _other is Object || _other == null ? this == (Object)_other : false; }
        public override int GetHashCode() { return base.GetHashCode(); }

        // Unity's null: a destroyed object equals null.
        public static bool operator ==(Object _a, Object _b)
        {
            bool aNull = (object)_a == null || _a.dead, bNull = (object)_b == null || _b.dead;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(_a, _b);
        }
        public static bool operator !=(Object _a, Object _b) { return !(_a == _b); }
        public static implicit operator bool(Object _o) { return _o != null; }

        public static void Destroy(Object _obj) { Engine.Destroy(_obj); }
        public static void DestroyImmediate(Object _obj) { Engine.Kill(_obj); }

        public static void DontDestroyOnLoad(Object _obj)
        {
            var go = _obj as GameObject ?? (_obj is Component ? ((Component)_obj).gameObject : null);
            // On a child object this marks the root of its tree, while Unity accepts only root
            // objects and warns for others.
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static Object FindObjectOfType(Type _type)
        {
            foreach (var c in Engine.LiveComponents(_type)) return c;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectOfType(typeof(T)) as T; }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var c in Engine.LiveComponents(typeof(T))) list.Add((T)(Object)c);
            return list.ToArray();
        }

        public static T Instantiate<T>(T _original) where T : Object { return (T)Engine.Clone(_original); }

        internal Object CopyAsset() { var o = (Object)MemberwiseClone(); o.dead = false; return o; }
    }
}
