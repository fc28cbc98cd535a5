// Stands in for Unity's engine (not the real engine): object lifecycle, messages, scene-like field filling and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Component> built = new List<Component>();
        static int building;
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> methods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        internal static IEnumerable<Component> LiveComponents(Type type)
        {
            foreach (var go in objects.ToArray())
                if (!go.dead && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (type.IsInstanceOfType(c)) yield return c;
        }

        // Runs a scene or prefab builder; its objects get Awake/OnEnable once it is all built.
        static void Build(Action build)
        {
            building++;
            try { build(); }
            catch (Exception e) { Report(e, null, "scene build"); }
            finally { building--; }
            if (building > 0) return;
            var list = built.ToArray();
            built.Clear();
            Wake(list);
        }

        internal static void Woken(List<Component> made)
        {
            if (building > 0) built.AddRange(made);
            else Wake(made);
        }

        static void Wake(IList<Component> list)
        {
            foreach (var c in list)
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.dead || !mb.go.activeInHierarchy) continue;
                if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
                if (!mb.live && mb.enabled && !mb.dead && mb.go.activeInHierarchy) { mb.live = true; Send(mb, "OnEnable"); }
            }
        }

        // After an object's active flag or parent changed: OnEnable (late Awake) or OnDisable down its tree.
        internal static void Transition(GameObject go, bool was)
        {
            if (building > 0 || go.activeInHierarchy == was) return;
            var list = go.GetComponentsInChildren<Component>(true);
            if (!was) { Wake(list); return; }
            foreach (var c in list)
            {
                var mb = c as MonoBehaviour;
                if (mb != null && mb.live) { mb.live = false; Send(mb, "OnDisable"); }
            }
            StopOwners(new HashSet<Component>(list));
        }

        internal static void Kill(Object o)
        {
            // Destroying a Transform returns without effect here, while Unity logs an error
            // instead.
            if ((object)o == null || o.dead || o is Transform) return;
            var go = o as GameObject;
            var list = (object)go != null ? go.GetComponentsInChildren<Component>(true) : o is Component ? new[] { (Component)o } : new Component[0];
            foreach (var c in list)
            {
                var mb = c as MonoBehaviour;
                if (mb != null && mb.live) { mb.live = false; Send(mb, "OnDisable"); }
            }
            foreach (var c in list)
                if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Send(c, "OnDestroy");
            if ((object)go != null) go.transform.SetParentCore(null);
            else if (o is Component) ((Component)o).go.components.Remove((Component)o);
            o.dead = true;
            foreach (var c in list) { c.dead = true; c.go.dead |= (object)go != null; }
            objects.RemoveAll(g => g.dead);
            behaviours.RemoveAll(b => b.dead);
            StopOwners(new HashSet<Component>(list));
        }

        // Calls a method by name at any visibility, inherited ones too; an exception is printed, as Unity's console does.
        internal static object Send(object target, string name, params object[] args)
        {
            var m = Method(target.GetType(), name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Report(e.InnerException, target, name); }
            return null;
        }

        static MethodInfo Method(Type type, string name, int argc)
        {
            var key = Tuple.Create(type, name, argc);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(Members))
                    if (m.Name == name && (m.GetParameters().Length == argc || m.GetParameters().Length == 0)) { found = m; break; }
            return methods[key] = found;
        }

        static void Report(Exception e, object target, string where)
        {
            var o = target as Object;
            Console.WriteLine("Exception in " + (o != null ? o.GetType().Name + "." : "") + where + ": " + e);
        }

        // Serialized fields as Unity sees them: public or [SerializeField], not static/readonly/[NonSerialized]; auto-property backing fields too.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] result;
            if (fields.TryGetValue(type, out result)) return result;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Members))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Kept(f.FieldType)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || f.Name.EndsWith(">k__BackingField")))
                        list.Add(f);
            return fields[type] = list.ToArray();
        }

        // Types Unity keeps: values, strings, Unity objects, one-dimensional arrays and List<T> of those, [Serializable] game classes.
        static bool Kept(Type t)
        {
            // Every value type passes here, while Unity serializes a custom struct only when it is
            // marked [Serializable].
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Kept(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Kept(t.GetGenericArguments()[0]);
            return Plain(t);
        }

        // AddComponent without lifecycle: fills null serialized fields as a scene whose references point at blank objects.
        internal static Component Attach(GameObject go, Type type, List<Type> chain, List<Component> made)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
            made.Add(c);
            chain.Add(type);
            Fill(c, go, chain, made);
            chain.RemoveAt(chain.Count - 1);
            return c;
        }

        static void Fill(object target, GameObject owner, List<Type> chain, List<Component> made)
        {
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (f.FieldType.IsValueType || f.GetValue(target) != null) continue;
                var v = Make(f.FieldType, f.Name, owner, chain, made);
                if (v != null) f.SetValue(target, v);
            }
        }

        static object Make(Type t, string name, GameObject owner, List<Type> chain, List<Component> made)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            // Unity leaves a null object reference null after AddComponent. This stub instead
            // makes a child named after the field under the owner, attaches the field's type there
            // and points the field at it. Types already in chain are skipped, so two types that
            // refer to each other stop instead of recursing.
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                if (chain.Contains(t) || t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
                var child = new GameObject(name);
                child.transform.SetParentCore(owner.transform);
                if (t == typeof(GameObject)) return child;
                if (t == typeof(Transform)) return child.transform;
                return Attach(child, t, chain, made);
            }
            // An asset type with a parameterless constructor gets a new blank instance here, where
            // Unity would leave the field null.
            if (typeof(Object).IsAssignableFrom(t)) return t.IsAbstract || !Blank(t) ? null : Activator.CreateInstance(t, true);
            if (!Plain(t) || chain.Contains(t)) return null;
            var o = Activator.CreateInstance(t, true);
            chain.Add(t);
            Fill(o, owner, chain, made);
            chain.RemoveAt(chain.Count - 1);
            return o;
        }

        // A game class Unity would serialize inline: [Serializable], concrete, with a parameterless constructor.
        static bool Plain(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
                && !typeof(Delegate).IsAssignableFrom(t) && Blank(t);
        }

        static bool Blank(Type t) { return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null; }

        // Instantiate: the same tree with the same component types, serialized values copied, inner references pointing into the copy.
        internal static Object Clone(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject ?? (original is Component ? ((Component)original).go : null);
            if ((object)go == null) return original.CopyAsset();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<Component>();
            var copy = CloneTree(go, null, map, pairs);
            copy.name = go.name + "(Clone)";
            var made = new List<Component>();
            for (int i = 0; i < pairs.Count; i += 2)
            {
                foreach (var f in SerializedFields(pairs[i].GetType())) f.SetValue(pairs[i + 1], Copy(f.GetValue(pairs[i]), map));
                made.Add(pairs[i + 1]);
            }
            Woken(made);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> pairs)
        {
            var go = new GameObject(src.name) { activeSelfFlag = src.activeSelfFlag, layer = src.layer };
            var s = src.transform;
            var t = go.transform;
            t.SetParentCore(parent);
            t.localPosition = s.localPosition;
            t.localScale = s.localScale;
            t.eulerAngles = s.eulerAngles;
            t.rotation = s.rotation;
            map[src] = go;
            map[s] = t;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = go;
                go.components.Add(n);
                if (n is MonoBehaviour) behaviours.Add((MonoBehaviour)n);
                map[c] = n;
                pairs.Add(c);
                pairs.Add(n);
            }
            foreach (var child in s.children) CloneTree(child.gameObject, t, map, pairs);
            return go;
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            object m;
            if (v is Object) return map.TryGetValue(v, out m) ? m : v;
            var t = v.GetType();
            if (t.IsArray)
            {
                var a = (Array)v;
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) n.Add(Copy(x, map));
                return n;
            }
            if (!Plain(t)) return v;
            var o = Activator.CreateInstance(t, true);
            foreach (var f in SerializedFields(t)) f.SetValue(o, Copy(f.GetValue(v), map));
            return o;
        }
    }
}
