// Stands in for the Unity player: builds the registered scenes, loads Logo (or the scene its argument names), runs frames on the virtual clock
// and reads a player's taps as typed commands from standard input (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// DeclaredOnly limits each GetMethods, GetField or GetProperty call to one type, so Method and
    /// Member walk BaseType themselves; the other flags let commands reach private and static
    /// members.
    /// </summary>
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public static int Main(string[] args)
    {
        // Scenes must be registered before LoadScene so the scene name can be found, and the first
        // Frame runs the loaded scene before any command is read.
        Scenes.Register();
        Engine.LoadScene(args.Length > 0 ? args[0] : "Logo");
        Engine.Frame();
        string line;
        // QuitRequested is checked before reading, so after a quit no further input line is
        // consumed.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without echo and without a frame.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            // Exceptions thrown inside a method invoked by reflection arrive wrapped in
            // TargetInvocationException, so the inner one is printed in full; lookup and parse
            // errors print only their message, and the loop goes on either way.
            try { Run(line); }
            catch (TargetInvocationException e) { Console.WriteLine("Exception: " + e.InnerException); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            // One frame after every command, failed or not, so its effects appear before the next
            // command runs.
            Engine.Frame();
        }
        // When input runs out without a quit, the program quits itself and runs one more frame so
        // the quit takes effect.
        if (!Engine.QuitRequested)
        {
            Application.Quit();
            Engine.Frame();
        }
        return 0;
    }

    static void Run(string line)
    {
        // Only the first space splits, e.g. "wait 2.5" gives "wait" and "2.5", parsed with the
        // invariant culture so the dot always means decimals.
        var words = line.Split(new[] { ' ' }, 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait": Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
            case "call": Call(rest); break;
            case "toggle": Toggle(rest); break;
            case "set": Set(rest); break;
            // Key names parse case-insensitively, so "key escape" and "key Escape" both give
            // KeyCode.Escape.
            case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); break;
            case "screen": ShowScreen(rest); break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("unknown command: " + words[0]); break;
        }
    }

    // call TYPE.METHOD [ARGS]: the method of the live (preferably active) component of that type, arguments converted.
    static void Call(string rest)
    {
        var words = rest.Split(new[] { ' ' }, 2);
        // The last dot separates type from method, so "Type#2.Method" keeps "Type#2" for Find; a
        // name with no dot fails with an error.
        int dot = words[0].LastIndexOf('.');
        var target = Find(words[0].Substring(0, dot));
        var m = Method(target.GetType(), words[0].Substring(dot + 1));
        var ps = m.GetParameters();
        // Text splits on whitespace into at most one piece per parameter, so the last parameter
        // takes the rest of the line, e.g. two parameters and "5 hello world" give "5" and "hello
        // world".
        var given = words.Length > 1 ? words[1].Split((char[])null, Math.Max(ps.Length, 1), StringSplitOptions.RemoveEmptyEntries) : new string[0];
        var values = new object[ps.Length];
        // A parameter with no text takes its declared default, else zero for value types, else
        // null.
        for (int i = 0; i < ps.Length; i++)
            values[i] = i < given.Length ? Convert(given[i], ps[i].ParameterType)
                : ps[i].HasDefaultValue ? ps[i].DefaultValue
                : ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
        m.Invoke(target, values);
    }

    // toggle TYPE.METHOD NAME on|off: sets the UIToggle of that name (under TYPE's object first), makes it UIToggle.current, calls.
    static void Toggle(string rest)
    {
        // words[0] is TYPE.METHOD, words[1] the toggle name, words[2] on or off; any word but "on"
        // means off.
        var words = rest.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        int dot = words[0].LastIndexOf('.');
        var owner = Find(words[0].Substring(0, dot));
        var type = TypeNamed("UIToggle");
        Func<Component, bool> named = c => type.IsInstanceOfType(c) && c.name == words[1];
        // The owner's subtree, inactive objects included, is searched first, so a toggle of the
        // same name elsewhere is used only when the owner has none.
        var toggle = owner.GetComponentsInChildren<Component>(true).FirstOrDefault(named) ?? All().FirstOrDefault(named);
        if (toggle == null) throw new Exception("no UIToggle named " + words[1]);
        SetMember(toggle, "value", words[2] == "on" ? "true" : "false");
        var current = type.GetField("current", Any) ?? (MemberInfo)type.GetProperty("current", Any);
        // The old current is kept and restored in finally, so the handler sees this toggle as
        // current even if it throws, and code after it sees the old one again.
        var previous = Get(null, current);
        SetValue(null, current, toggle);
        try { Call(words[0]); }
        finally { SetValue(null, current, previous); }
    }

    // set TYPE.FIELD[.MEMBER] VALUE: typing into a field, e.g. set PopupCoupon.input.value CODE.
    static void Set(string rest)
    {
        var words = rest.Split(new[] { ' ' }, 2);
        var path = words[0].Split('.');
        object target = Find(path[0]);
        // Each middle name of the path is read as a field or property, e.g.
        // "PopupCoupon.input.value" finds PopupCoupon, reads input, then sets value; with no text
        // after the path, an empty string is set.
        for (int i = 1; i < path.Length - 1; i++) target = Get(target, Member(target.GetType(), path[i]));
        SetMember(target, path[path.Length - 1], words.Length > 1 ? words[1] : "");
    }

    // screen [TYPE]: the text of every active, non-empty UILabel (or uGUI Text, as the tool scene's), grouped under the nearest game component above it.
    static void ShowScreen(string only)
    {
        var labelType = TypeNamed("UILabel");
        var groups = new List<Component>();
        var texts = new Dictionary<Component, List<string>>();
        // Without includeInactive, hidden children are skipped, so only labels on shown objects
        // are printed.
        foreach (var root in Engine.RootObjects)
            foreach (var label in root.GetComponentsInChildren<Component>())
            {
                if (!labelType.IsInstanceOfType(label) && !(label is UnityEngine.UI.Text)) continue;
                var text = Get(label, Member(label.GetType(), "text")) as string;
                if (string.IsNullOrEmpty(text)) continue;
                // With a TYPE given, a label is kept only if a component of that type name sits on
                // it or on an ancestor.
                if (only.Length > 0 && !Above(label.transform).Any(c => c.GetType().Name == only)) continue;
                // Labels are grouped under the nearest component from the Game assembly, else
                // under their root.
                var owner = Above(label.transform).FirstOrDefault(c => c.GetType().Assembly.GetName().Name == "Game") ?? root.transform;
                // The groups list keeps first-seen order for printing, independent of dictionary
                // order.
                if (!texts.ContainsKey(owner)) { groups.Add(owner); texts[owner] = new List<string>(); }
                texts[owner].Add(text);
            }
        foreach (var g in groups)
        {
            var same = Active(g.GetType().Name);
            // The #N index counts among active components of that type, the same numbering Find
            // uses for TYPE#N; the object name is added when it differs from the type name.
            Console.WriteLine("[" + g.GetType().Name + (same.Count > 1 ? "#" + (same.IndexOf(g) + 1) : "") + (g.name != g.GetType().Name ? " " + g.name : "") + "]");
            foreach (var t in texts[g]) Console.WriteLine("  " + t.Replace("\n", "\n  "));
        }
        if (groups.Count == 0) Console.WriteLine("(no text on screen)");
    }

    /// <summary>
    /// Components of t come first, then those of each parent up to the root, so the nearest match
    /// wins.
    /// </summary>
    static IEnumerable<Component> Above(Transform t)
    {
        for (; t != null; t = t.parent)
            foreach (var c in t.GetComponents<Component>()) yield return c;
    }

    static IEnumerable<Component> All()
    {
        // includeInactive is true here, so hidden objects can also be targets of commands.
        return Engine.RootObjects.SelectMany(r => r.GetComponentsInChildren<Component>(true));
    }

    // TYPE, or TYPE#N: the N-th active one of that type, numbered as `screen` numbers them.
    static Component Find(string typeName)
    {
        var parts = typeName.Split('#');
        var all = All().Where(c => c.GetType().Name == parts[0]).ToList();
        // "StatUI#2" takes the second active StatUI (1-based); a bare name prefers an active one
        // and falls back to a hidden one; an index out of range ends in the "no live" error.
        var found = parts.Length > 1 ? Active(parts[0]).ElementAtOrDefault(int.Parse(parts[1]) - 1)
            : all.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? all.FirstOrDefault();
        if (found == null) throw new Exception("no live " + typeName);
        return found;
    }

    static List<Component> Active(string typeName)
    {
        return All().Where(c => c.GetType().Name == typeName && c.gameObject.activeInHierarchy).ToList();
    }

    static Type TypeNamed(string name)
    {
        // The name must be the full type name, and the first assembly that has it wins.
        var t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null);
        if (t == null) throw new Exception("no type " + name);
        return t;
    }

    static MethodInfo Method(Type t, string name)
    {
        // The most derived type is searched first; among overloads the first method with the name
        // is taken, whatever its parameters.
        for (; t != null; t = t.BaseType)
        {
            var m = t.GetMethods(Any).FirstOrDefault(x => x.Name == name);
            if (m != null) return m;
        }
        throw new Exception("no method " + name);
    }

    static MemberInfo Member(Type t, string name)
    {
        for (; t != null; t = t.BaseType)
        {
            // On one type, a field wins over a property of the same name.
            var m = (MemberInfo)t.GetField(name, Any) ?? t.GetProperty(name, Any);
            if (m != null) return m;
        }
        throw new Exception("no field or property " + name);
    }

    static object Get(object target, MemberInfo m)
    {
        var f = m as FieldInfo;
        return f != null ? f.GetValue(target) : ((PropertyInfo)m).GetValue(target);
    }

    static void SetValue(object target, MemberInfo m, object value)
    {
        var f = m as FieldInfo;
        if (f != null) f.SetValue(target, value);
        else ((PropertyInfo)m).SetValue(target, value);
    }

    static void SetMember(object target, string name, string text)
    {
        var m = Member(target.GetType(), name);
        var f = m as FieldInfo;
        // The text is converted to the member's declared type before it is assigned.
        SetValue(target, m, Convert(text, f != null ? f.FieldType : ((PropertyInfo)m).PropertyType));
    }

    static object Convert(string s, Type t)
    {
        if (t == typeof(string)) return s;
        // A GameObject argument is the first active object of that name, or null when none
        // matches.
        if (t == typeof(GameObject)) return All().Select(c => c.gameObject).FirstOrDefault(g => g.name == s && g.activeInHierarchy);
        if (t.IsEnum) return Enum.Parse(t, s, true);
        // "on", "1" and "true" in any case mean true; any other text means false.
        if (t == typeof(bool)) return s == "on" || s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
        return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }
}
