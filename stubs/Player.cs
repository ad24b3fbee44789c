// Stand-in for the Unity player and editor host, not Unity's code: it loads a scene that the example
// builds, runs frames and takes the commands of README.md as text lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Localization.Settings;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    public static class Player
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        /// <summary>Clears the scene and the engine's state, builds the scene with messages held back, then sends OnValidate, Awake and OnEnable.</summary>
        public static void Load(Action build)
        {
            Engine.Reset();
            InputSystem.Reset();
            LocalizationSettings.Reset();
            EventSystem.current = null;
            EventSystem.pointerOver = null;
            GUI.inputs.Clear();
            Application.isPlaying = true;
            Engine.holding = true;
            build();
            foreach (Component c in Engine.Live())
            {
                // OnValidate is sent here while Application.isPlaying is true, for every component
                // including those on inactive objects; a Unity player build never sends
                // OnValidate, which only the editor calls.
                Engine.Send(c, "OnValidate");
            }
            Engine.holding = false;
            foreach (Component c in Engine.Live())
            {
                if (c.gameObject.activeInHierarchy)
                {
                    Engine.Awaken(c);
                }
            }
        }

        public static void Run(TextReader input)
        {
            string line;
            while (!Engine.quitRequested && (line = input.ReadLine()) != null)
            {
                Command(line);
            }
        }

        public static void Run(params string[] lines) { Run(new StringReader(string.Join("\n", lines))); }

        static void Frames(int count)
        {
            for (int i = 0; i < count && !Engine.quitRequested; i++)
            {
                Engine.Frame(InputSystem.Latch, () => EventSystem.current?.Process());
                InputSystem.EndFrame();
            }
        }

        /// <summary>The N-th object (1 = first, in hierarchy order) whose name, or path from the root, is NAME; "NAME#N".</summary>
        public static GameObject Find(string name)
        {
            Match m = Regex.Match(name.Trim(), @"^(.*?)(?:#(\d+))?$");
            string wanted = m.Groups[1].Value;
            int index = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 1;
            return Engine.AllObjects().Where(go => go.name == wanted || PathOf(go) == wanted).Skip(index - 1).FirstOrDefault();
        }

        static string PathOf(GameObject go)
        {
            return go.transform.parentT == null ? go.name : PathOf(go.transform.parentT.gameObject) + "/" + go.name;
        }

        /// <summary>Sets a serialized field (private ones too) or a property, as Unity's deserializer or the inspector would.</summary>
        public static void Set(object target, string member, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(member, Members);
                if (field != null)
                {
                    field.SetValue(target, value);
                    return;
                }
                PropertyInfo property = t.GetProperty(member, Members);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(target, value);
                    return;
                }
            }
            throw new ArgumentException("no member " + member + " on " + target.GetType().Name);
        }

        public static void Command(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return;
            }
            string rest = line.Trim().Substring(words[0].Length).Trim();
            try
            {
                Execute(words, rest);
            }
            catch (CommandError e)
            {
                Console.WriteLine("error: " + e.Message);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        class CommandError : Exception
        {
            public CommandError(string message) : base(message) { }
        }

        static void Execute(string[] words, string rest)
        {
            Mouse mouse = Mouse.current;
            switch (words[0])
            {
                case "frames":
                    Frames(int.Parse(words[1]));
                    break;
                case "mouse":
                    mouse.fedPosition = new Vector2(Number(words[1]), Number(words[2]));
                    InputSystem.fedEvents.Add(mouse);
                    break;
                case "left":
                case "right":
                    (words[0] == "left" ? mouse.leftButton : mouse.rightButton).fed = words[1] == "down";
                    InputSystem.fedEvents.Add(mouse);
                    break;
                case "scroll":
                    mouse.fedScroll = Number(words[1]);
                    InputSystem.fedEvents.Add(mouse);
                    break;
                case "touch":
                    UnityEngine.InputSystem.Controls.TouchControl touch = Touchscreen.current.touches[int.Parse(words[1])];
                    touch.fed = words[2] != "up";
                    touch.fedPosition = touch.fed ? new Vector2(Number(words[2]), Number(words[3])) : touch.fedPosition;
                    InputSystem.fedEvents.Add(Touchscreen.current);
                    break;
                case "over":
                    EventSystem.pointerOver = rest == "-" ? null : Named(rest);
                    break;
                case "gui":
                    Match m = Regex.Match(rest, @"^(.*?)(?:#(\d+))?(?:=(.*))?$");
                    GUI.inputs.Add((m.Groups[1].Value, m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 1, m.Groups[3].Success ? m.Groups[3].Value : null));
                    break;
                case "inspect":
                    Inspect(Named(rest));
                    break;
                case "print":
                    Print(rest, Named(rest));
                    break;
                case "call":
                case "set":
                    int at = Array.FindIndex(words, 2, w => Regex.IsMatch(w, @"^\w+\.\w+$"));
                    if (at < 0)
                    {
                        throw new CommandError("usage: " + words[0] + " NAME Component.member ...");
                    }
                    string name = string.Join(" ", words.Skip(1).Take(at - 1));
                    string[] parts = words[at].Split('.');
                    Component component = ComponentOf(Named(name), parts[0]);
                    if (words[0] == "set")
                    {
                        SetCommand(component, parts[1], string.Join(" ", words.Skip(at + 1)));
                    }
                    else
                    {
                        Call(name, component, parts[1], words.Skip(at + 1).ToArray());
                    }
                    break;
                default:
                    throw new CommandError("unknown command " + words[0]);
            }
        }

        static float Number(string text) { return float.Parse(text, Invariant); }

        static GameObject Named(string name)
        {
            return Find(name) ?? throw new CommandError("no object " + name);
        }

        static Component ComponentOf(GameObject go, string typeName)
        {
            return go.components.FirstOrDefault(c => c.GetType().Name == typeName)
                ?? go.components.FirstOrDefault(c => Bases(c.GetType()).Any(t => t.Name == typeName))
                ?? throw new CommandError("no component " + typeName + " on " + go.name);
        }

        static IEnumerable<Type> Bases(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                yield return t;
            }
        }

        static void SetCommand(Component component, string member, string text)
        {
            Type type = Bases(component.GetType()).Select(t => (Type)t.GetField(member, Members)?.FieldType ?? t.GetProperty(member, Members)?.PropertyType).FirstOrDefault(t => t != null)
                ?? throw new CommandError("no member " + member + " on " + component.GetType().Name);
            if (!TryParse(text, type, out object value))
            {
                throw new CommandError("cannot read '" + text + "' as " + type.Name);
            }
            Set(component, member, value);
            Engine.Send(component, "OnValidate");
        }

        /// <summary>Reads a value of the given type: numbers, bools, x,y(,z) vectors, enums, or an object's NAME for a reference.</summary>
        static bool TryParse(string text, Type type, out object value)
        {
            value = null;
            try
            {
                if (type == typeof(string))
                {
                    value = text;
                }
                else if (type == typeof(int) || type == typeof(float) || type == typeof(bool))
                {
                    value = Convert.ChangeType(text, type, Invariant);
                }
                else if (type.IsEnum)
                {
                    value = Enum.Parse(type, text, true);
                }
                else if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Quaternion))
                {
                    float[] v = text.Split(',').Select(Number).ToArray();
                    Vector3 vector = new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f);
                    value = type == typeof(Vector2) ? (Vector2)vector : type == typeof(Vector3) ? vector : (object)Quaternion.Euler(vector);
                }
                else if (type == typeof(GameObject))
                {
                    value = Find(text);
                }
                else if (typeof(Component).IsAssignableFrom(type))
                {
                    value = Find(text)?.GetComponent(type);
                }
                return value != null;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>Calls a public method as a scene's UnityEvent would: among the overloads, int before float, bool, then string; defaults fill the rest.</summary>
        static void Call(string name, Component component, string method, string[] args)
        {
            var best = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .Where(m => m.Name == method)
                .Select(m => (method: m, parameters: m.GetParameters()))
                .Where(m => m.parameters.Length >= args.Length && m.parameters.Skip(args.Length).All(p => p.HasDefaultValue))
                .Select(m => (m.method, values: new object[m.parameters.Length], m.parameters))
                .Select(m =>
                {
                    int score = 0;
                    for (int i = 0; i < m.parameters.Length; i++)
                    {
                        Type type = m.parameters[i].ParameterType;
                        if (i >= args.Length)
                        {
                            m.values[i] = m.parameters[i].DefaultValue;
                        }
                        else if (TryParse(args[i], type, out object value))
                        {
                            m.values[i] = value;
                            int rank = Array.IndexOf(new[] { typeof(int), typeof(float), typeof(bool), typeof(string) }, type);
                            score += rank < 0 ? 4 : rank;
                        }
                        else
                        {
                            return (m.method, m.values, score: -1);
                        }
                    }
                    return (m.method, m.values, score);
                })
                .Where(m => m.score >= 0)
                .OrderBy(m => m.score).ThenBy(m => m.values.Length)
                .FirstOrDefault();
            if (best.method == null)
            {
                throw new CommandError("no method " + method + " on " + component.GetType().Name + " for " + args.Length + " argument(s)");
            }
            object result = best.method.Invoke(best.method.IsStatic ? null : component, best.values);
            if (best.method.ReturnType != typeof(void))
            {
                Console.WriteLine(name + "." + component.GetType().Name + "." + method + " -> " + Show(result));
            }
        }

        /// <summary>Makes the custom editor of the object's component, as Unity does (target, then Awake), and draws it once.</summary>
        static void Inspect(GameObject go)
        {
            foreach (Component component in go.components)
            {
                Type editorType = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => t.GetCustomAttribute<UnityEditor.CustomEditor>()?.inspectedType == component.GetType());
                if (editorType != null)
                {
                    UnityEditor.Editor editor = (UnityEditor.Editor)Activator.CreateInstance(editorType);
                    editor.target = component;
                    // Only Awake reaches the editor here; Unity also sends OnEnable to a new
                    // Editor, and an editor that sets itself up in OnEnable gets no such call in
                    // this stub.
                    Engine.Send(editor, "Awake");
                    GUI.BeginPass();
                    Engine.Send(editor, "OnSceneGUI");
                    Engine.Guard(editor.OnInspectorGUI);
                    GUI.EndPass();
                    return;
                }
            }
            throw new CommandError("no inspector for " + go.name);
        }

        /// <summary>One line a member: the Transform's pose, the stand-in components' public members, the project components' serialized fields.</summary>
        static void Print(string name, GameObject go)
        {
            Assembly standIn = typeof(Player).Assembly;
            foreach (Component c in go.components.ToList())
            {
                string prefix = name + "." + c.GetType().Name + ".";
                if (c is Transform t)
                {
                    Console.WriteLine(prefix + "position = " + t.position);
                    Console.WriteLine(prefix + "eulerAngles = " + t.eulerAngles);
                    Console.WriteLine(prefix + "localPosition = " + t.localPosition);
                    Console.WriteLine(prefix + "localScale = " + t.localScale);
                    if (t is RectTransform rect)
                    {
                        Console.WriteLine(prefix + "sizeDelta = " + rect.sizeDelta);
                    }
                    continue;
                }
                List<(string, object)> members = new List<(string, object)>();
                if (c is Behaviour behaviour)
                {
                    members.Add(("enabled", behaviour.enabled));
                }
                foreach (Type type in Bases(c.GetType()).TakeWhile(b => b != typeof(MonoBehaviour) && b != typeof(Behaviour) && b != typeof(Component)).Reverse())
                {
                    bool own = type.Assembly != standIn;
                    members.AddRange(type.GetFields(Members).Where(f => own ? f.IsPublic || f.IsDefined(typeof(SerializeField)) : f.IsPublic)
                        .Where(f => !typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(f.FieldType))
                        .Select(f => (f.Name, f.GetValue(c))));
                    if (!own)
                    {
                        members.AddRange(type.GetProperties(Members).Where(p => p.GetMethod != null && p.GetMethod.IsPublic && p.GetIndexParameters().Length == 0)
                            .Select(p => (p.Name, p.GetValue(c))));
                    }
                }
                foreach ((string member, object value) in members)
                {
                    Console.WriteLine(prefix + member + " = " + Show(value));
                }
            }
        }

        static string Show(object value)
        {
            switch (value)
            {
                case null:
                    return "null";
                case Object obj:
                    return obj == null ? "null" : obj.name;
                case string text:
                    return text;
                case float number:
                    return number.ToString("0.####", Invariant);
                case IEnumerable list:
                    return "[" + string.Join(", ", list.Cast<object>().Select(Show)) + "]";
            }
            Type type = value.GetType();
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsPrimitive && !type.IsEnum)
            {
                return "{" + string.Join(", ", Bases(type).Reverse().SelectMany(t => t.GetFields(Members))
                    .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))).Select(f => f.Name + ": " + Show(f.GetValue(value)))) + "}";
            }
            return Convert.ToString(value, Invariant);
        }
    }
}
