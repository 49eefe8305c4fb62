// The start: plays Unity's part (the editor and the scene) for the game's scripts, one command a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using HutongGames.PlayMaker;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps a table of named objects and resolves dotted paths over them and over types by reflection;
/// every script line goes through Run.
/// </summary>
public static class Program
{
    /// <summary>
    /// Maps names given by add to the component or action created, and Lookup checks it before any
    /// type, so a name shadows a type of the same name.
    /// </summary>
    static readonly Dictionary<string, object> named = new Dictionary<string, object>();
    /// <summary>
    /// The assembly that holds StaticValue; FindType searches it before all others.
    /// </summary>
    static readonly Assembly game = typeof(StaticValue).Assembly;
    /// <summary>
    /// Counts of event log entries and loaded scenes already printed by the events command.
    /// </summary>
    static int eventsSeen, scenesSeen;

    /// <summary>
    /// Reads script lines from the file named by the first argument, or else from standard input,
    /// and returns 0 whatever the commands did.
    /// </summary>
    public static int Main(string[] args)
    {
        ConfigureServers();
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        int number = 0;
        while ((line = input.ReadLine()) != null)
        {
            number++;
            line = line.Trim();
            // Blank lines and lines starting with # are skipped, but they still count toward the
            // line number given in errors.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try { Run(line); }
            catch (Exception e)
            {
                // Members called through reflection throw a wrapper, so the inner exception is
                // reported instead, and the script goes on with the next line.
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                // Any value of HOST_TRACE, even empty, appends the stack trace.
                Console.WriteLine("line " + number + ": " + e.GetType().Name + ": " + e.Message + (Environment.GetEnvironmentVariable("HOST_TRACE") != null ? e.StackTrace : ""));
            }
        }
        return 0;
    }

    /// <summary>
    /// Points StaticValue's server addresses at a local ServerHost, or at the servers named by
    /// environment variables when GAME_HOST_NAME is set.
    /// </summary>
    static void ConfigureServers()
    {
        string saves = Environment.GetEnvironmentVariable("GAME_SAVE_FOLDER");
        // GAME_SAVE_FOLDER replaces persistentDataPath, so saves go to that folder.
        if (!string.IsNullOrEmpty(saves)) Application.persistentDataPath = saves;
        string host = Environment.GetEnvironmentVariable("GAME_HOST_NAME");
        // Without GAME_HOST_NAME, GameServer.ServerHost is started in process: HTTP calls use its
        // base address and realtime traffic goes to loopback on the port it reports.
        if (string.IsNullOrEmpty(host))
        {
            string httpBase; int rtPort;
            GameServer.ServerHost.Start(out httpBase, out rtPort);
            StaticValue.HostName = httpBase;
            StaticValue.RtServerAddress = "127.0.0.1";
            StaticValue.RtServerPort = rtPort;
            StaticValue.InternetCheckerUrl = httpBase;
            StaticValue.DataServerAddress = httpBase + "data/";
            Console.WriteLine("stand-in server: " + httpBase + " realtime 127.0.0.1:" + rtPort);
            return;
        }
        StaticValue.HostName = host;
        StaticValue.RtServerAddress = Environment.GetEnvironmentVariable("GAME_RT_ADDRESS");
        // A missing GAME_RT_PORT gives port 0.
        StaticValue.RtServerPort = int.Parse(Environment.GetEnvironmentVariable("GAME_RT_PORT") ?? "0");
        // The internet checker and data server fall back to the host, the latter as host +
        // "data/".
        StaticValue.InternetCheckerUrl = Environment.GetEnvironmentVariable("GAME_INTERNET_CHECKER_URL") ?? host;
        StaticValue.DataServerAddress = Environment.GetEnvironmentVariable("GAME_DATA_SERVER") ?? host + "data/";
    }

    static void Run(string line)
    {
        // Splits into at most three words, so the third keeps its spaces: "call Deck.Swap 1 2"
        // gives words[1] "Deck.Swap" and rest "1 2".
        string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        string rest = words.Length > 2 ? words[2] : "";
        switch (words[0])
        {
            // "add Tower" stores the new object under "Tower", and "add Tower t1" stores it under
            // "t1".
            case "add": Add(words[1], rest.Length > 0 ? rest : words[1]); break;
            case "set":
            {
                object target; string member;
                Resolve(words[1], out target, out member);
                SetMember(target, member, rest);
                break;
            }
            case "call": Call(words[1], rest); break;
            case "frames": EngineLoop.RunFrames(int.Parse(words[1])); break;
            case "until":
            {
                string[] parts = rest.Split(' ');
                // "until Timer.done True 5" waits until the formatted value equals "True", with
                // limit 5; the limit defaults to 20 and is passed to EngineLoop.RunUntil as is.
                double limit = parts.Length > 1 ? double.Parse(parts[1], CultureInfo.InvariantCulture) : 20;
                // The path is resolved again on each check, so a "Type#n" lookup sees components
                // that appear while frames run.
                bool held = EngineLoop.RunUntil(() => Format(Get(words[1])) == parts[0], limit);
                // On success prints the frame count reached; on timeout prints the last value, for
                // comparison with the expected text.
                Console.WriteLine(held ? "holds after frame " + EngineLoop.FrameCount : "timed out: " + Format(Get(words[1])));
                break;
            }
            case "show": Console.WriteLine(Format(Get(words[1]))); break;
            case "events":
                // Prints only entries past the counts saved at the previous events command, then
                // saves the new counts.
                foreach (string e in FsmRunner.EventLog.Skip(eventsSeen)) Console.WriteLine("event " + e);
                foreach (string s in SceneManager.LoadedScenes.Skip(scenesSeen)) Console.WriteLine("scene " + s);
                eventsSeen = FsmRunner.EventLog.Count;
                scenesSeen = SceneManager.LoadedScenes.Count;
                break;
            default: throw new InvalidOperationException("unknown command " + words[0]);
        }
    }

    static Type FindType(string name)
    {
        // Tries the full name in the game assembly, then a simple name there, then the full name
        // in every loaded assembly, then a simple name in Unity's assembly; the first hit wins.
        Type type = game.GetType(name) ?? game.GetTypes().FirstOrDefault(t => t.Name == name)
            ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
            ?? typeof(GameObject).Assembly.GetTypes().FirstOrDefault(t => t.Name == name);
        if (type == null) throw new InvalidOperationException("no type " + name);
        return type;
    }

    /// <summary>
    /// Creates an object of the named type and stores it under name; what is created depends on the
    /// type and on what the name already holds.
    /// </summary>
    static void Add(string typeName, string name)
    {
        Type type = FindType(typeName);
        object existing;
        // Actions are plain objects made by Activator, and the new one replaces whatever the name
        // held.
        if (typeof(FsmStateAction).IsAssignableFrom(type))
            named[name] = Activator.CreateInstance(type);
        else if (named.TryGetValue(name, out existing) && existing is Component)
            ((Component)existing).gameObject.AddComponent(type); // a second component on that object
        else
            named[name] = (name.Contains("/") ? Resources.Load<GameObject>(name) : new GameObject(name)).AddComponent(type);
    }

    // "Name", "Type" or "Type#n" (the n-th live component of that type), or a static type.
    static object Lookup(string name)
    {
        object found;
        if (named.TryGetValue(name, out found)) return found;
        string[] parts = name.Split('#');
        Type type = FindType(parts[0]);
        // Only component types are searched among live objects; "Tower#2" is the second entry
        // FindObjectsOfType returns and plain "Tower" is the first.
        if (typeof(Component).IsAssignableFrom(type))
        {
            UnityEngine.Object[] live = UnityEngine.Object.FindObjectsOfType(type);
            int n = parts.Length > 1 ? int.Parse(parts[1]) : 1;
            if (live.Length >= n) return live[n - 1];
            // Without "#", a component type with no live instance falls through to the Type
            // itself, so its static members stay reachable.
            if (parts.Length > 1) throw new InvalidOperationException("no live " + name);
        }
        return type;
    }

    // Splits "name.a.b" into the object at "name.a" and the member "b".
    static void Resolve(string path, out object target, out string member)
    {
        // A path's first segment cannot contain a dot, so namespaced types are reached by simple
        // name through FindType.
        string[] parts = path.Split('.');
        target = Lookup(parts[0]);
        // "hud.Label.text" gives target hud.Label and member "text"; a single segment gives member
        // null, and Get then returns the object itself.
        for (int i = 1; i < parts.Length - 1; i++) target = GetMember(target, parts[i]);
        member = parts.Length > 1 ? parts[parts.Length - 1] : null;
    }

    static object Get(string path)
    {
        object target; string member;
        Resolve(path, out target, out member);
        return member == null ? target : GetMember(target, member);
    }

    /// <summary>
    /// Covers public and non-public, instance and static members; FindMember adds DeclaredOnly and
    /// walks base types itself.
    /// </summary>
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;

    /// <summary>
    /// A Type target means static access, so the member is read with a null instance.
    /// </summary>
    static object GetMember(object target, string member)
    {
        Type type = target as Type ?? target.GetType();
        object instance = target is Type ? null : target;
        int index = Index(ref member);
        MemberInfo info = FindMember(type, member);
        // An unknown member name on an action is read as the FSM variable of that name.
        if (info == null && target is FsmStateAction) return ((FsmStateAction)target).Fsm.Variables.GetVariable(member);
        // On a GameObject, an unknown member name is taken as a component type's simple name:
        // "Player.Health" gives its Health component.
        if (info == null && target is GameObject)
        {
            Component c = ((GameObject)target).GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == member);
            if (c != null) return c;
        }
        if (info == null) throw new InvalidOperationException(type.Name + " has no " + member);
        object value = info is FieldInfo ? ((FieldInfo)info).GetValue(instance) : ((PropertyInfo)info).GetValue(instance);
        // The index applies after the read through IList, so "cards[2]" works on arrays and
        // List<T> alike.
        return index >= 0 ? ((IList)value)[index] : value;
    }

    // Splits "name[i]" into "name" and i; -1 when there is no index.
    static int Index(ref string member)
    {
        // "cards[12]": open is 5, the substring from 6 of length 9 - 5 - 2 = 2 is "12", and member
        // becomes "cards".
        if (!member.EndsWith("]")) return -1;
        int open = member.IndexOf('[');
        int index = int.Parse(member.Substring(open + 1, member.Length - open - 2));
        member = member.Substring(0, open);
        return index;
    }

    /// <summary>
    /// Walks from the type to its bases one at a time, because reflection does not return a base
    /// class's private members through the derived type.
    /// </summary>
    static MemberInfo FindMember(Type type, string member)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            MemberInfo info = (MemberInfo)t.GetField(member, Any | BindingFlags.DeclaredOnly) ?? t.GetProperty(member, Any | BindingFlags.DeclaredOnly);
            if (info != null) return info;
        }
        return null;
    }

    /// <summary>
    /// Converts text to the member's type and assigns it, with the same fallbacks as GetMember for
    /// actions and the same index syntax.
    /// </summary>
    static void SetMember(object target, string member, string text)
    {
        int index = Index(ref member);
        if (index >= 0)
        {
            // An indexed set reads the list and replaces one element: "deck[0] 26" on an int[]
            // stores Convert("26", int).
            IList list = (IList)GetMember(target, member);
            list[index] = Convert(text, list.GetType().GetElementType() ?? list.GetType().GetGenericArguments()[0]);
            return;
        }
        Type type = target as Type ?? target.GetType();
        object instance = target is Type ? null : target;
        MemberInfo info = FindMember(type, member);
        // An unknown member on an action sets the Value of the FSM variable of that name.
        if (info == null && target is FsmStateAction)
        {
            object variable = ((FsmStateAction)target).Fsm.Variables.GetVariable(member);
            SetMember(variable, "Value", text);
            return;
        }
        if (info == null) throw new InvalidOperationException(type.Name + " has no " + member);
        Type memberType = info is FieldInfo ? ((FieldInfo)info).FieldType : ((PropertyInfo)info).PropertyType;
        PropertyInfo fsmValue = memberType.GetProperty("Value");
        // PlayMaker wrapper types are filled through their Value property instead of being
        // replaced; a null wrapper is created and stored first.
        if (memberType.Namespace == "HutongGames.PlayMaker" && fsmValue != null)
        {
            object variable = GetMember(target, member);
            if (variable == null)
            {
                variable = Activator.CreateInstance(memberType);
                SetValue(info, instance, variable);
            }
            // An FsmEnum's value takes the enum named by the field's ObjectType, by Member, Type.Member or number.
            Type valueType = fsmValue.PropertyType == typeof(Enum) ? info.GetCustomAttribute<ObjectTypeAttribute>().ObjectType : fsmValue.PropertyType;
            // For an FsmFloat, "2.5" becomes the float 2.5 inside the existing wrapper.
            fsmValue.SetValue(variable, Convert(text, valueType));
            return;
        }
        SetValue(info, instance, Convert(text, memberType));
    }

    static void SetValue(MemberInfo info, object instance, object value)
    {
        if (info is FieldInfo) ((FieldInfo)info).SetValue(instance, value);
        else ((PropertyInfo)info).SetValue(instance, value);
    }

    /// <summary>
    /// Turns script text into a value of the given type; the order of the checks decides which rule
    /// a type meets first.
    /// </summary>
    static object Convert(string text, Type type)
    {
        // The literal null clears a member of any type.
        if (text == "null") return null;
        // Surrounding quotes are dropped ("\"hi\"" gives hi), and a lone quote character stays as
        // it is.
        if (type == typeof(string)) return text.Length > 1 && text.StartsWith("\"") && text.EndsWith("\"") ? text.Substring(1, text.Length - 2) : text;
        // Only the text after the last dot is parsed, ignoring case, so "CardRarity.Epic" and
        // "epic" both give Epic.
        if (type.IsEnum) return Enum.Parse(type, text.Substring(text.LastIndexOf('.') + 1), true);
        if (type == typeof(Uri)) return new Uri(text);
        // Arrays and lists only take literal items when the text starts with "["; otherwise they
        // reach the reference branch below and the text is read as a path.
        if ((type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) && text.StartsWith("["))
        {
            // A list or array of values or names: [a,b,c]
            Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            // "[1, 2,3]" is stripped of brackets, split on commas with empty parts dropped, and
            // each part is trimmed and converted; "[]" gives an empty list.
            object[] items = text.Trim('[', ']').Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => Convert(x.Trim(), element)).ToArray();
            IList list = type.IsArray ? Array.CreateInstance(element, items.Length) : (IList)Activator.CreateInstance(type);
            for (int i = 0; i < items.Length; i++) { if (type.IsArray) list[i] = items[i]; else list.Add(items[i]); }
            return list;
        }
        // "1,2" gives (1, 2) through the Vector3 parse.
        if (type == typeof(Vector2)) { Vector3 v = (Vector3)Convert(text, typeof(Vector3)); return new Vector2(v.x, v.y); }
        if (type == typeof(Type)) return FindType(text);
        if (type == typeof(Vector3))
        {
            // A missing z is 0: "1.5,2" gives (1.5, 2, 0); the invariant culture keeps the dot as
            // decimal point.
            float[] v = text.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
        }
        // Unity objects and any class other than object (string, Uri and Type were handled above)
        // take the text as a path through Get.
        if (typeof(UnityEngine.Object).IsAssignableFrom(type) || !type.IsPrimitive && !type.IsValueType && type != typeof(object))
        {
            object o = Get(text);
            // A component passed where a GameObject is wanted gives its GameObject, and a
            // GameObject passed where a component is wanted gives its component of that type.
            if (o is Component && type == typeof(GameObject)) return ((Component)o).gameObject;
            if (o is GameObject && typeof(Component).IsAssignableFrom(type)) return ((GameObject)o).GetComponent(type);
            return o;
        }
        // What remains converts by ChangeType; a nullable type converts to its underlying type.
        return System.Convert.ChangeType(text, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
    }

    static void Call(string path, string argText)
    {
        object target; string member;
        Resolve(path, out target, out member);
        var action = target as FsmStateAction;
        // OnEnter on an action goes through FsmRunner.Enter, with an optional owner given as any
        // path Convert can make into a GameObject.
        if (action != null && member == "OnEnter")
        {
            FsmRunner.Enter(action, argText.Length > 0 ? (GameObject)Convert(argText, typeof(GameObject)) : null);
            return;
        }
        Type type = target as Type ?? target.GetType();
        // Arguments split on single spaces, so one cannot hold a space even in quotes.
        string[] args = argText.Length == 0 ? new string[0] : argText.Split(' ');
        MethodInfo method = null;
        // Picks the first method in GetMethods with the right name and argument count, searching
        // from the type toward its bases; overloads with the same count are not told apart by
        // type.
        for (Type t = type; t != null && method == null; t = t.BaseType)
            method = t.GetMethods(Any | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == member && m.GetParameters().Length == args.Length);
        if (method == null) throw new InvalidOperationException(type.Name + " has no " + member + " taking " + args.Length);
        object[] values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
        object result = method.Invoke(method.IsStatic ? null : target, values);
        // An IEnumerator from a MonoBehaviour is started as its coroutine instead of printed;
        // other non-void results are printed through Format.
        if (result is IEnumerator && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
        else if (method.ReturnType != typeof(void)) Console.WriteLine(Format(result));
    }

    /// <summary>
    /// Renders a value as one line of text for show, until and call results.
    /// </summary>
    static string Format(object value)
    {
        if (value == null) return "null";
        // Scalars use the invariant culture, so true prints "True" and 2.5 prints "2.5", matching
        // what until compares against.
        if (value is string || value.GetType().IsPrimitive || value is Enum || value is decimal) return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        if (value is UnityEngine.UI.Text) return ((UnityEngine.UI.Text)value).text;
        // PlayMaker wrappers print their inner Value, formatted again by the same rules.
        var fsmValue = value.GetType().Namespace == "HutongGames.PlayMaker" ? value.GetType().GetProperty("Value") : null;
        if (fsmValue != null) return Format(fsmValue.GetValue(value));
        if (value is UnityEngine.Object) return value.GetType().Name + " " + ((UnityEngine.Object)value).name;
        try
        {
            // Other objects print as JSON, skipping reference loops; when serialization throws,
            // ToString is used.
            return JsonConvert.SerializeObject(value, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
        }
        catch (Exception) { return value.ToString(); }
    }
}
