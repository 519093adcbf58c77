/*
 * Runs the game headlessly. Start resets the engine, puts the game's static fields back to their
 * first values, starts the local server and maps hosts to it, installs the scene and prefab
 * builders and loads the first scene. Execute then turns each text command into engine frames,
 * pointer or key input, or a method call made through reflection. Static fields are recorded once,
 * on the first ResetStatics (from KeepFirstValues or the first Start), and later calls restore
 * them: writable fields by assignment, readonly ones by refilling their contents in place. A tap
 * finds a component by its type, or by a label's text or sprite's name shown beneath it, is
 * refused when a disabled UIButton lies between them, and then calls the named method.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

// The Unity player's part: the frame loop, the scenes, the prefabs and the player's input.
public static class GameHost
{
    static Vector3 pointer;

    // Resets the engine, starts the server stand-in and loads the first scene.
    public static void Start(string persistentDataPath, string firstScene = "0_Intro")
    {
        Engine.Reset(persistentDataPath);
        // The first call only records the values, unless KeepFirstValues already did; every later
        // Start restores them.
        ResetStatics(typeof(IntroLoading).Assembly);
        GameServer.Start();
        GameServer.MapHosts();
        Engine.SceneBuilder = Scenes.Build;
        Engine.PrefabBuilder = Prefabs.Build;
        SceneManager.LoadScene(firstScene);
        Engine.Frame();
    }

    // A new start is a new process: the game's static fields go back to their first values.
    static Dictionary<FieldInfo, object> firstValues;

    // Takes the first values now, before any game code runs (the tests' module initializer calls it).
    public static void KeepFirstValues()
    {
        if (firstValues == null) ResetStatics(typeof(IntroLoading).Assembly);
    }

    static void ResetStatics(Assembly assembly)
    {
        if (firstValues == null)
        {
            firstValues = new Dictionary<FieldInfo, object>();
            // GetValue can't read fields of open generic types, and constants have no storage to
            // write back, so both are skipped; DeclaredOnly reads each field once, on its
            // declaring type.
            foreach (Type type in assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsLiteral) firstValues[field] = Copy(field.GetValue(null));
            // A readonly field that holds an instance of one of the game's own types is remembered
            // as that instance's field values, so a plain-class singleton can be rewound; a null
            // one stays null and is never touched.
            foreach (FieldInfo field in firstValues.Keys.Where(f => f.IsInitOnly && f.FieldType.Assembly == assembly).ToList())
                if (firstValues[field] != null) firstValues[field] = FieldsOf(firstValues[field]);
            // Recording stops here, so the first call changes no field.
            return;
        }
        foreach (KeyValuePair<FieldInfo, object> first in firstValues)
        {
            // Each reset assigns a new copy, so whatever the game does to it leaves the saved
            // value intact for the next reset.
            if (!first.Key.IsInitOnly) first.Key.SetValue(null, Copy(first.Value));
            else if (first.Value is Dictionary<FieldInfo, object> fields)
            {
                // Static readonly fields can't be assigned through reflection on this runtime, so
                // their objects are kept and refilled in place; a readonly field of any other
                // kind, such as a string, is left as it is.
                object instance = first.Key.GetValue(null);
                foreach (KeyValuePair<FieldInfo, object> field in fields) field.Key.SetValue(instance, Copy(field.Value));
            }
            else if (first.Value is IDictionary saved && first.Key.GetValue(null) is IDictionary now)
            {
                // The saved entries are copied back, but the keys and values themselves are
                // shared, not cloned.
                now.Clear();
                foreach (DictionaryEntry entry in saved) now[entry.Key] = entry.Value;
            }
            else if (first.Value is Array savedArray && first.Key.GetValue(null) is Array nowArray) Array.Copy(savedArray, nowArray, savedArray.Length);
            else if (first.Value is IList savedList && first.Key.GetValue(null) is IList nowList)
            {
                nowList.Clear();
                foreach (object item in savedList) nowList.Add(item);
            }
        }
    }

    // A single instance kept in a readonly field (a plain-class singleton): its fields' first values.
    static Dictionary<FieldInfo, object> FieldsOf(object instance)
    {
        return instance.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .ToDictionary(f => f, f => Copy(f.GetValue(instance)));
    }

    static object Copy(object value)
    {
        // A copy goes one level deep: a new array, dictionary or list holding the same elements.
        // Arrays are tested before IList because Add on a fixed-size array throws. Strings and
        // other objects are returned as they are.
        if (value is Array array) return array.Clone();
        if (value is IDictionary dictionary)
        {
            IDictionary copy = (IDictionary)Activator.CreateInstance(value.GetType());
            foreach (DictionaryEntry entry in dictionary) copy[entry.Key] = entry.Value;
            return copy;
        }
        if (value is IList list)
        {
            IList copy = (IList)Activator.CreateInstance(value.GetType());
            foreach (object item in list) copy.Add(item);
            return copy;
        }
        return value;
    }

    // Runs one input command; returns false on quit.
    public static bool Execute(string line, TextWriter output)
    {
        // Text after a '#' is a comment, so 'wait 1 # intro' runs as 'wait 1'.
        int hash = line.IndexOf('#');
        if (hash >= 0) line = line.Substring(0, hash);
        // A null separator splits on any whitespace, and empty entries are dropped, so a blank or
        // comment-only line does nothing and keeps the loop going.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            // The invariant culture makes '0.5' mean half a second on any locale.
            case "wait": Engine.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); break;
            case "tap":
                // The syntax is tap Type.Method [argument words] [@text words]. For 'tap
                // Menu.OnSelect 2 @Play Now', at is 3, the argument is '2' and the text is 'Play
                // Now'. Without an '@', every word after the target is the argument. Words are
                // joined again with single spaces.
                int at = Array.FindIndex(words, w => w.StartsWith("@"));
                string[] args = words.Skip(2).Take((at < 0 ? words.Length : at) - 2).ToArray();
                // An exception from the game method arrives wrapped in TargetInvocationException
                // and is logged as a game error; lookup and parse failures print as 'tap:' lines;
                // any other exception leaves Execute.
                try { Tap(words[1], args.Length > 0 ? string.Join(" ", args) : null, at < 0 ? null : string.Join(" ", words.Skip(at)).Substring(1), output); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is FormatException) { output.WriteLine("tap: " + e.Message); }
                // A frame runs even after a failed tap.
                Engine.Frame();
                break;
            case "press": Touch(words, true); break;
            // Drag is the same as press: it moves the held pointer.
            case "drag": Touch(words, true); break;
            // Release lifts the pointer where the last press or drag left it.
            case "release": Input.SetMouse(pointer, false); Engine.Frame(); break;
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); Engine.Frame(); break;
            case "show": Show(output); break;
            case "quit": Application.Quit(); return false;
            default: output.WriteLine("unknown command: " + words[0]); break;
        }
        // Besides 'quit', a quit that the game requests itself also ends the command loop.
        return !Engine.QuitRequested;
    }

    static void Touch(string[] words, bool down)
    {
        pointer = new Vector3(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture), 0f);
        Input.SetMouse(pointer, down);
        Engine.Frame();
    }

    // What the button wired to Type.Method does: call it on the active component of that type, or, with
    // text (a label's text or a sprite's name), on the one that the button showing it belongs to, with
    // that button as a missing GameObject argument. A disabled button does nothing.
    public static object Tap(string target, string arg, string text = null, TextWriter output = null)
    {
        // The type name is everything before the last dot, so 'A.B.Start' looks up type 'A.B' and
        // method 'Start'.
        int dot = target.LastIndexOf('.');
        Type type = FindType(target.Substring(0, dot));
        string methodName = target.Substring(dot + 1);
        Component component = null;
        Transform pressed = null;
        GameObject button = null;
        if (text != null)
        {
            // Of the labels reading the text and the sprites of that name, the one nearest to a component of that type.
            int nearest = int.MaxValue;
            // A label matches on its whole text and a sprite on its sprite name, and only enabled
            // widgets on active objects count.
            foreach (UIWidget shown in Engine.FindAll<UIWidget>().Where(w => ((w as UILabel)?.text ?? (w as UISprite)?.spriteName) == text && w.enabled && w.gameObject.activeInHierarchy))
            {
                int depth = 0;
                Component found = null;
                // Walks up until an object has a component of the type. The increment runs once
                // more after the match, so depth is 1 when the widget's own object has it and 2
                // when its parent has it.
                for (Transform t = shown.transform; t != null && found == null; t = t.parent, depth++) found = t.GetComponent(type);
                // The smallest depth wins; on a tie, the widget found first keeps it.
                if (found != null && depth < nearest) { component = found; pressed = shown.transform; nearest = depth; }
            }
            if (component == null) throw new InvalidOperationException("no " + type.Name + " showing \"" + text + "\"");
        }
        else
        {
            // An inactive component is used only when no active one exists; subclasses of the type
            // match as well.
            component = Engine.FindAll<Component>().FirstOrDefault(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy)
                ?? Engine.FindAll<Component>().FirstOrDefault(c => type.IsInstanceOfType(c));
            if (component == null) throw new InvalidOperationException("no " + type.Name + " in the scene");
            pressed = component.transform;
        }
        // The method whose parameter count is nearest to 1 with an argument, or 0 without one,
        // wins: with '3', OnClick(int) beats OnClick(). OrderBy is stable, so ties keep
        // reflection's order.
        MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(m => m.Name == methodName).OrderBy(m => Math.Abs(m.GetParameters().Length - (arg == null ? 0 : 1))).FirstOrDefault();
        if (method == null) throw new InvalidOperationException("no method " + methodName + " in " + type.Name);
        // The walk runs from the pressed object up to and including the component's own object.
        for (Transform t = pressed; t != component.transform.parent; t = t.parent)
        {
            UIButton uiButton = t.GetComponent<UIButton>();
            // Only in the text case does the UIButton nearest the widget become the GameObject
            // handed to parameters that have no argument.
            if (uiButton != null && button == null && text != null) button = uiButton.gameObject;
            if (uiButton == null || uiButton.isEnabled) continue;
            output?.WriteLine("tap: the button " + PathOf(t) + " is disabled");
            return null;
        }
        // Every parameter gets the same converted argument. Without one, a GameObject parameter
        // gets the button (null outside the text case) and the other parameters get their
        // defaults.
        object[] args = method.GetParameters().Select(p => arg == null && p.ParameterType == typeof(GameObject) ? button : Convert(p.ParameterType, arg)).ToArray();
        object result = method.Invoke(component, args);
        // Invoke only creates the iterator, so the body of an IEnumerator method runs only because
        // it is started here as a coroutine.
        if (result is System.Collections.IEnumerator routine) ((MonoBehaviour)component).StartCoroutine(routine);
        return result;
    }

    static object Convert(Type type, string arg)
    {
        if (type == typeof(GameObject)) return arg == null ? null : GameObject.Find(arg);
        if (type == typeof(string)) return arg;
        // Without an argument, a value type gets its default (0, false) and a reference type gets
        // null.
        if (arg == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
        if (type.IsEnum) return Enum.Parse(type, arg);
        // The invariant culture makes '1.5' become 1.5f for a float parameter.
        return System.Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    public static Type FindType(string name)
    {
        // The first loaded assembly that knows the full name wins; nested types need the '+' form.
        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type type = assembly.GetType(name);
            if (type != null) return type;
        }
        throw new ArgumentException("unknown type " + name);
    }

    // Each active label's path and text, and each active sprite's path and [sprite name]: what is on the screen.
    public static void Show(TextWriter output)
    {
        // Unlike Tap, this lists widgets whose component is disabled, as long as their object is
        // active; widgets other than labels and sprites are skipped.
        foreach (UIWidget widget in Engine.FindAll<UIWidget>().Where(w => w.gameObject.activeInHierarchy))
        {
            if (widget is UILabel label) output.WriteLine(PathOf(label.transform) + ": " + label.text);
            else if (widget is UISprite sprite) output.WriteLine(PathOf(sprite.transform) + ": [" + sprite.spriteName + "]");
        }
    }

    public static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
