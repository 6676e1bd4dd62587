using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The example's command language, one command a line: load SCENE, wait SECONDS, click PATH, key KEYCODE, pause,
    /// drag PATH DX DY, show [PATH], call PATH Component.Method ARGS, quit. PATH is the hierarchy path from a
    /// root object's name; arguments with spaces go in double quotes.
    /// </summary>
    public class Commands
    {
        /// <summary>Seconds a frame lasts (the game runs at 30 frames a second).</summary>
        public const float FrameTime = 1f / 30f;

        /// <summary>Pixels the pointer must move before a press becomes a drag.</summary>
        const float DragThreshold = 10f;

        readonly TextWriter output;

        public Commands(TextWriter output) { this.output = output; }

        /// <summary>Runs one command line; false for quit.</summary>
        public bool Execute(string line)
        {
            List<string> words = Split(line);
            if (words.Count == 0 || words[0].StartsWith("#")) return true;
            try
            {
                switch (words[0])
                {
                    case "load":
                        EngineHost.LoadScene(words[1]);
                        Frame();
                        break;
                    case "wait":
                        EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture), FrameTime);
                        break;
                    case "click":
                        Click(Find(words[1]));
                        break;
                    case "key":
                        EngineHost.PressKey(Enum.Parse<KeyCode>(words[1]));
                        Frame();
                        break;
                    case "pause":
                        EngineHost.Pause(true);
                        EngineHost.Pause(false);
                        Frame();
                        break;
                    case "drag":
                        Drag(Find(words[1]), float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
                        break;
                    case "show":
                        foreach (GameObject go in words.Count > 1 ? new[] { Find(words[1]) } : EngineHost.Roots())
                            Show(go, 0);
                        break;
                    case "call":
                        object result = Call(Find(words[1]), words[2], words.Skip(3).ToArray());
                        if (result != null) output.WriteLine(result);
                        Frame();
                        break;
                    case "quit":
                        return false;
                    default:
                        output.WriteLine("error: unknown command " + words[0]);
                        break;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidOperationException || e is ArgumentOutOfRangeException)
            {
                output.WriteLine("error: " + e.Message);
            }
            return true;
        }

        static void Frame() => EngineHost.Step(FrameTime);

        static List<string> Split(string line)
        {
            var words = new List<string>();
            var current = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in line.Trim())
            {
                if (c == '"') { quoted = !quoted; any = true; }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (any) words.Add(current.ToString());
                    current.Clear();
                    any = false;
                }
                else { current.Append(c); any = true; }
            }
            if (any) words.Add(current.ToString());
            return words;
        }

        /// <summary>The object at a path that starts with a root object's name (inactive objects too).</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            string name = parts[0];
            int n = Nth(ref name);
            foreach (GameObject root in EngineHost.Roots())
            {
                if (root.name != name || (name != parts[0] && --n > 0)) continue;
                Transform t = root.transform;
                for (int i = 1; i < parts.Length && t != null; i++) t = Child(t, parts[i]);
                if (t != null) return t.gameObject;
            }
            throw new ArgumentException("no object at " + path);
        }

        /// <summary>The first child of that name; "NAME#N" is the Nth child of that name (list entries share one).</summary>
        static Transform Child(Transform parent, string name)
        {
            int n = Nth(ref name);
            for (int i = 0; i < parent.childCount; i++)
                if (parent.GetChild(i).name == name && --n == 0) return parent.GetChild(i);
            return null;
        }

        /// <summary>N of "NAME#N" (the name loses its "#N"), else 1.</summary>
        static int Nth(ref string name)
        {
            int hash = name.LastIndexOf('#'), n;
            if (hash <= 0 || !int.TryParse(name.Substring(hash + 1), out n)) return 1;
            name = name.Substring(0, hash);
            return n;
        }

        static PointerEventData Pointer(GameObject target)
        {
            Vector2 at = new Vector2(target.transform.position.x, target.transform.position.y);
            return new PointerEventData { position = at, pressPosition = at, pointerPress = target, pointerEnter = target };
        }

        /// <summary>Presses and releases the pointer on an active object, then plays a frame.</summary>
        public static void Click(GameObject target)
        {
            if (!target.activeInHierarchy) throw new InvalidOperationException(target.name + " is not active");
            PointerEventData data = Pointer(target);
            EngineHost.SendPointer<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown(d));
            EngineHost.SendPointer<IPointerUpHandler>(target, data, (h, d) => h.OnPointerUp(d));
            EngineHost.SendPointer<IPointerClickHandler>(target, data, (h, d) => h.OnPointerClick(d));
            Frame();
        }

        /// <summary>Presses on an object, moves the pointer by (dx, dy) over a few frames, and lets go.</summary>
        public static void Drag(GameObject target, float dx, float dy)
        {
            if (!target.activeInHierarchy) throw new InvalidOperationException(target.name + " is not active");
            PointerEventData data = Pointer(target);
            EngineHost.SendPointer<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown(d));
            Frame();
            const int steps = 5;
            for (int i = 0; i < steps; i++)
            {
                data.delta = new Vector2(dx / steps, dy / steps);
                data.position = data.position + data.delta;
                if (!data.dragging && (data.position - data.pressPosition).magnitude >= DragThreshold)
                {
                    data.dragging = true;
                    data.pointerDrag = target;
                    EngineHost.SendPointer<IBeginDragHandler>(target, data, (h, d) => h.OnBeginDrag(d));
                }
                if (data.dragging && target != null)
                    EngineHost.SendPointer<IDragHandler>(target, data, (h, d) => h.OnDrag(d));
                Frame();
            }
            if (target == null) return;
            EngineHost.SendPointer<IPointerUpHandler>(target, data, (h, d) => h.OnPointerUp(d));
            if (data.dragging && target != null)
                EngineHost.SendPointer<IEndDragHandler>(target, data, (h, d) => h.OnEndDrag(d));
            Frame();
        }

        /// <summary>
        /// Calls a public method of a component on the object, as a scene button's listener would: a number, text or
        /// enum argument is converted, a component argument is the one on the object at that path (an object argument
        /// that object), any other is JSON; a params array may be left out.
        /// </summary>
        public static object Call(GameObject target, string componentMethod, string[] args)
        {
            string[] names = componentMethod.Split('.');
            Component component = target.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == names[0])
                ?? throw new ArgumentException(target.name + " has no " + names[0]);
            MethodInfo method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == names[1] && (m.GetParameters().Length == args.Length || IsParams(m, args.Length)))
                ?? throw new ArgumentException(names[0] + " has no public " + names[1] + " with " + args.Length + " arguments");
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                Type t = parameters[i].ParameterType;
                if (i == args.Length)
                    values[i] = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsEnum)
                    values[i] = Enum.Parse(t, args[i]);
                else if (typeof(Component).IsAssignableFrom(t))
                    values[i] = Find(args[i]).GetComponent(t) ?? throw new ArgumentException(args[i] + " has no " + t.Name);
                else if (t == typeof(GameObject))
                    values[i] = Find(args[i]);
                else if (t.IsPrimitive || t == typeof(string))
                    values[i] = Convert.ChangeType(args[i], t, CultureInfo.InvariantCulture);
                else
                    values[i] = JsonConvert.DeserializeObject(args[i], t);
            }
            try
            {
                return method.Invoke(component, values);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>A method whose last parameter is a params array, called without it.</summary>
        static bool IsParams(MethodInfo m, int count)
        {
            ParameterInfo[] p = m.GetParameters();
            return p.Length == count + 1 && p[count].IsDefined(typeof(ParamArrayAttribute), false);
        }

        void Show(GameObject go, int depth)
        {
            if (!go.activeInHierarchy) return;
            output.WriteLine(new string(' ', depth * 2) + go.name + Describe(go));
            foreach (Transform child in go.transform) Show(child.gameObject, depth + 1);
        }

        /// <summary>What an object shows: texts, sprite names, colours other than white, fills, button and toggle states, choices.</summary>
        public static string Describe(GameObject go)
        {
            var s = new StringBuilder();
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is Behaviour b && !b.enabled && c is Graphic) continue;
                switch (c)
                {
                    case Text text:
                        s.Append(" \"" + text.text.Replace("\n", "\\n") + "\"");
                        break;
                    case Image image:
                        s.Append(" [image " + (image.sprite != null ? image.sprite.name : "none") + (image.fillAmount < 1 ? " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : "") + "]");
                        break;
                    case RawImage raw:
                        s.Append(" [raw " + (raw.texture != null ? raw.texture.name : "none") + "]");
                        break;
                    case Button button:
                        s.Append(button.IsInteractable() && button.enabled ? " [button]" : " [button off]");
                        break;
                    case Toggle toggle:
                        s.Append(toggle.isOn ? " [toggle on]" : " [toggle off]");
                        break;
                    case Dropdown dropdown:
                        s.Append(" [dropdown " + dropdown.options[dropdown.value].text + "]");
                        break;
                }
                if (c is Graphic g && g.color != Color.white) s.Append(" " + Hex(g.color));
            }
            return s.ToString();
        }

        static string Hex(Color c) =>
            "#" + string.Concat(new[] { c.r, c.g, c.b, c.a }.Select(v => Mathf.RoundToInt(Mathf.Clamp01(v) * 255).ToString("X2")));
    }
}
