// The typed-command host: starts the engine stand-in with the game's assembly, reads one command a line
// from standard input, runs the frames it asks for and prints what the game logged.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

static class Program
{
    static int Main()
    {
        // The handler is registered before Start, so messages the game's start methods log also
        // print. Plain logs print bare and other types print with the type first, as in "Warning:
        // text".
        Application.logMessageReceived += (text, stack, type) =>
            Console.WriteLine(type == LogType.Log ? text : $"{type}: {text}");
        Engine.Start(Assembly.Load("Game"));
        // One frame runs before the first command, so the scene's behaviours have had Start and a
        // first Update when input is read.
        Engine.Frame();
        string line;
        // Reading stops at the end of input or once the engine no longer runs. Quit below runs in
        // both cases, and also after a quit command breaks out.
        while (Engine.Running && (line = Console.ReadLine()) != null)
        {
            // A null separator splits on any whitespace and RemoveEmptyEntries drops the gaps, so
            // a blank line gives no words. Such lines and lines starting with # are skipped.
            var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            // Only lookup and parse failures are caught here. They are an unknown command or key
            // name, a missing word (IndexOutOfRange on w[n]) or a bad number. Each prints as "?
            // line: message" and reading goes on; any other exception ends the program.
            try
            {
                if (words[0] == "quit") break;
                Run(words);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine($"? {line}: {e.Message}");
            }
        }
        Engine.Quit();
        return 0;
    }

    static void Run(string[] w)
    {
        switch (w[0])
        {
            // press spends two frames, one with the key down and one with it up. hold and release
            // spend one frame each and leave the key as set for later commands.
            case "press":
                Input.SetKey(Key(w[1]), true); Engine.Frame();
                Input.SetKey(Key(w[1]), false); Engine.Frame();
                break;
            case "hold": Input.SetKey(Key(w[1]), true); Engine.Frame(); break;
            case "release": Input.SetKey(Key(w[1]), false); Engine.Frame(); break;
            case "mouse":
                Input.SetAxis("Mouse X", Number(w[1])); Input.SetAxis("Mouse Y", Number(w[2])); Engine.Frame();
                break;
            case "scroll": Input.SetAxis("Mouse ScrollWheel", Number(w[1])); Engine.Frame(); break;
            case "click": EventSystem.Click(Find(w[1], true)); Engine.Frame(); break;
            // An optional fourth word is the number of seconds the drag is held; it is 0 when
            // absent.
            case "drag": EventSystem.Drag(Find(w[1], true), Find(w[2], true), w.Length > 3 ? Number(w[3]) : 0); Engine.Frame(); break;
            case "send":
                var target = Find(w[1], true);
                // An optional fourth word becomes the message's single argument, typed by Arg.
                if (w.Length > 3) target.SendMessage(w[2], Arg(w[3])); else target.SendMessage(w[2]);
                Engine.Frame();
                break;
            // This runs whole frames of Engine.FrameStep each, so wait 1 runs 50 frames.
            case "wait": Engine.Run(Number(w[1])); break;
            // Inactive objects can be read too. A line prints as, for example, "Player
            // Health.value = 3".
            case "get": Console.WriteLine($"{w[1]} {w[2]}.{w[3]} = {Format(Get(Find(w[1], false), w[2], w[3]))}"); break;
            default: throw new ArgumentException("unknown command");
        }
    }

    /// <summary>
    /// Names match KeyCode members ignoring case, so "space" and "Space" give the same key.
    /// </summary>
    static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
    /// <summary>
    /// The invariant culture makes "0.5" parse the same whatever the machine's locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    /// <summary>
    /// The types are tried in order int, float, bool, string. "3" gives int 3, "3.5" gives float
    /// 3.5, "true" gives a bool and anything else gives the text itself. int goes first so whole
    /// numbers don't become floats.
    /// </summary>
    static object Arg(string s) =>
        int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i
        : float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f
        : bool.TryParse(s, out var b) ? b : (object)s;

    /// <summary>An object by its path from a root ("Canvas/MainMenu/Play"); only active ones where the command acts on it.</summary>
    static GameObject Find(string path, bool activeOnly)
    {
        // Trim drops outer slashes and the split keeps at most two parts. "/Canvas/MainMenu/Play/"
        // gives root name "Canvas" and rest "MainMenu/Play". The rest is looked up under each root
        // of that name in turn, and the first match that passes the activity test wins.
        var parts = path.Trim('/').Split('/', 2);
        foreach (var root in Engine.AllObjects().Where(g => g.transform.parent == null && g.name == parts[0]))
        {
            var t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
            if (t != null && (!activeOnly || t.gameObject.activeInHierarchy)) return t.gameObject;
        }
        throw new ArgumentException(activeOnly ? "no active object there" : "no object there");
    }

    static object Get(GameObject go, string component, string member)
    {
        // The word GameObject reads the object itself. Any other word picks the first component
        // whose type's short name, without namespace, equals it.
        object target = component == "GameObject" ? go
            : (object)go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == component)
              ?? throw new ArgumentException("no such component");
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
        // The loop walks up the base types because GetField and GetProperty don't return private
        // members declared on a base class. At each level a field wins over a property of the same
        // name.
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(member, all);
            if (f != null) return f.GetValue(target);
            var p = t.GetProperty(member, all);
            if (p != null) return p.GetValue(target);
        }
        throw new ArgumentException("no such member");
    }

    /// <summary>
    /// Strings are kept out of the collection case because they are IEnumerable. A list of 1 and 2
    /// prints "[1, 2]", and numbers print with the invariant culture.
    /// </summary>
    static string Format(object v) => v switch
    {
        null => "null",
        System.Collections.IEnumerable e when !(v is string) => "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]",
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => v.ToString(),
    };
}
