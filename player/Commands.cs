// The player's input commands: wait, click, drag, set, key, tree, scene, load, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Each line read goes to Run; commands that feed input then step the engine, so their effect
    /// is in place before the next line is read, while tree and scene only report.
    /// </summary>
    public static class Commands
    {
        /// <summary>Registers the scenes and prefabs and loads the first scene.</summary>
        public static void Start()
        {
            // Registration comes before the load, so the first scene is among the registered
            // scenes that load also checks.
            Scenes.RegisterAll();
            SceneManager.LoadScene(Program.FirstScene);
        }

        /// <summary>Runs one command line; false when the run is to end.</summary>
        public static bool Run(string line, TextWriter output)
        {
            // Splits into at most two parts, the command word and the rest, e.g. "set Panel/Name
            // Bob Lee" gives "set" and "Panel/Name Bob Lee"; the rest is trimmed below.
            var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with # are skipped and keep the run
            // going.
            if (parts.Length == 0 || parts[0].StartsWith("#")) return true;
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "wait":
                    // Seconds are parsed with the invariant culture, so "0.5" is read the same on
                    // any locale; a bad number only prints a message.
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds)) { output.WriteLine($"not a number of seconds: '{arg}'"); break; }
                    Engine.Run(seconds);
                    break;
                case "click":
                    var target = Find(arg);
                    if (target == null) { output.WriteLine($"no active object at '{arg}'"); break; }
                    // Settle runs frames until the fed click is released, plus one more.
                    EventSystem.Click(target);
                    Settle();
                    break;
                case "drag":
                    // Each space-separated path is paired with its object, so a path itself cannot
                    // hold a space.
                    var path = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p => (p, go: Find(p))).ToList();
                    // The first path with no object, or null when all were found; on an empty
                    // argument the count check refuses instead and the message shows an empty
                    // path.
                    var missing = path.FirstOrDefault(p => p.go == null).p;
                    if (path.Count == 0 || missing != null) { output.WriteLine($"no active object at '{missing}'"); break; }
                    Drag(path.Select(p => p.go).ToList());
                    Engine.Step();
                    break;
                case "set":
                    // cut is the first space, or the end when there is none: "set Volume 0.5"
                    // gives at "Volume" and value "0.5", and "set Field" gives an empty value.
                    int cut = arg.IndexOf(' ') is var space && space >= 0 ? space : arg.Length;
                    var (at, value) = (arg[..cut], arg[cut..].Trim());
                    var field = Find(at);
                    // A slider is set only when the value parses as a number; otherwise an input
                    // field on the same object, if any, gets the text as it stands.
                    if (field?.GetComponent<Slider>() is Slider slider && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                        slider.value = number;
                    else if (field?.GetComponent<InputField>() is InputField input)
                        input.text = value;
                    else { output.WriteLine($"no slider (with a number) or input field at '{at}'"); break; }
                    Engine.Step();
                    break;
                case "key":
                    // Names are matched to KeyCode ignoring case, so "space" and "Space" are the
                    // same key.
                    if (!Enum.TryParse<KeyCode>(arg, true, out var key)) { output.WriteLine($"unknown key '{arg}'"); break; }
                    Input.Key(key);
                    Settle();
                    break;
                case "tree":
                    // Tree ends each line itself, so Write rather than WriteLine.
                    output.Write(Tree(arg));
                    break;
                case "scene":
                    output.WriteLine(SceneManager.GetActiveScene().name);
                    break;
                case "load":
                    if (!SceneManager.IsRegistered(arg)) { output.WriteLine($"no scene '{arg}'"); break; }
                    SceneManager.LoadScene(arg);
                    break;
                case "quit":
                    return false;
                default:
                    output.WriteLine($"unknown command '{parts[0]}' (wait SECONDS, click PATH, drag PATH PATH..., set PATH VALUE, key NAME, tree [PATH], scene, load NAME, quit)");
                    break;
            }
            // Ends the run after any command once Application.QuitRequested is set, e.g. by a
            // click during this line.
            return !Application.QuitRequested;
        }

        /// <summary>Runs frames until the fed input has been pressed and released.</summary>
        static void Settle()
        {
            while (Input.Pending) Engine.Step();
            // The extra frame lets the release's handlers take effect, and runs even when no input
            // was pending.
            Engine.Step();
        }

        /// <summary>The active object at a hierarchy path (as GameObject.Find), where a step may pick the n-th (from 1) of
        /// the active objects of that name under one parent: "Content/Row[2]/Button", or "Goblin[2]" anywhere.</summary>
        static GameObject Find(string path)
        {
            // Paths with no index go straight to GameObject.Find and keep its rules.
            if (!path.Contains('[')) return GameObject.Find(path);
            var steps = path.Trim('/').Split('/');
            IEnumerable<Transform> level = Engine.Roots.Select(r => r.transform);
            // A single step searches every active object at any depth, so "Goblin[2]" is the
            // second active Goblin in hierarchy order; longer paths start at the roots and descend
            // one level per step.
            if (steps.Length == 1) level = level.SelectMany(r => r.GetComponentsInChildren<Transform>());
            Transform found = null;
            foreach (var step in steps)
            {
                var m = Regex.Match(step, @"^(.+)\[(\d+)\]$");
                var named = level.Where(t => t.name == (m.Success ? m.Groups[1].Value : step) && t.gameObject.activeInHierarchy);
                // The index counts from 1 among same-named active objects at this level: "Row[2]"
                // skips one.
                found = named.Skip(m.Success ? int.Parse(m.Groups[2].Value) - 1 : 0).FirstOrDefault();
                if (found == null) return null;
                // The next step looks only among the found object's direct children.
                level = found.Cast<Transform>();
            }
            return found.gameObject;
        }

        /// <summary>A drag through objects: pointer down and drag start on the first, pointer enter on each next one with the
        /// pointer over it, and pointer up to the pressed object with the pointer over the last.</summary>
        static void Drag(IList<GameObject> path)
        {
            var data = new PointerEventData(EventSystem.current);
            Input.mousePosition = ScreenPoint(path[0]);
            // Pointer up later goes to whichever object took the pointer down, or to the first
            // object when none did, as a real press would.
            var pressed = ExecuteEvents.ExecuteHierarchy(path[0], data, ExecuteEvents.pointerDownHandler) ?? path[0];
            ExecuteEvents.ExecuteHierarchy(path[0], data, ExecuteEvents.beginDragHandler);
            foreach (var go in path.Skip(1))
            {
                Input.mousePosition = ScreenPoint(go);
                // Enter goes to each object itself, not up its hierarchy, and a frame runs after
                // each so every move can take effect.
                ExecuteEvents.Execute(go, data, ExecuteEvents.pointerEnterHandler);
                Engine.Step();
            }
            ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
        }
        /// <summary>
        /// With no main camera, the world position is used as the screen point unchanged.
        /// </summary>
        static Vector3 ScreenPoint(GameObject go) => Camera.main != null ? Camera.main.WorldToScreenPoint(go.transform.position) : go.transform.position;

        /// <summary>
        /// Property names Tree shows on any component type that has them.
        /// </summary>
        static readonly string[] Shown = { "text", "sprite", "fillAmount", "value", "isOn", "interactable", "isPlaying", "clip", "AnimationName" };

        /// <summary>The active hierarchy with each text, image, fill and value: what the screen shows.</summary>
        public static string Tree(string path = "")
        {
            var sb = new StringBuilder();
            if (string.IsNullOrEmpty(path))
                foreach (var r in Engine.Roots.Where(r => r.activeInHierarchy)) Write(sb, r.transform, 0);
            else
            {
                var go = Find(path);
                if (go == null) sb.AppendLine($"no active object at '{path}'"); else Write(sb, go.transform, 0);
            }
            return sb.ToString();
        }
        static void Write(StringBuilder sb, Transform t, int depth)
        {
            // Two spaces of indent per depth.
            sb.Append(new string(' ', depth * 2)).Append(t.name);
            foreach (var c in t.GetComponents<Component>())
            {
                if (c is Transform) continue;
                sb.Append(" [").Append(c.GetType().Name);
                foreach (var name in Shown)
                {
                    var p = c.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                    // Indexed properties are skipped, since they cannot be read without an index.
                    if (p == null || p.GetIndexParameters().Length > 0) continue;
                    object v;
                    // A getter that throws just leaves its property out.
                    try { v = p.GetValue(c); } catch { continue; }
                    // Booleans show only when notable: interactable only when false, isOn always,
                    // the others only when true.
                    if (v == null || v is bool b && (name == "interactable" ? b : !b) && name != "isOn") continue;
                    // Unity objects show by name; a destroyed one tests false and is left out.
                    if (v is UnityEngine.Object o) v = o ? o.name : null;
                    if (v == null) continue;
                    // Strings are quoted with newlines escaped; floats keep up to two decimals,
                    // e.g. 1.234 becomes 1.23.
                    sb.Append(' ').Append(name).Append('=').Append(v is string s ? '"' + s.Replace("\n", "\\n") + '"' : v is float f ? f.ToString("0.##", CultureInfo.InvariantCulture) : v);
                }
                var color = c.GetType().GetProperty("color", BindingFlags.Public | BindingFlags.Instance);
                // Alpha is shown only when the colour is not fully opaque.
                if (color?.PropertyType == typeof(Color) && ((Color)color.GetValue(c)).a < 1f)
                    sb.Append(" alpha=").Append(((Color)color.GetValue(c)).a.ToString("0.##", CultureInfo.InvariantCulture));
                sb.Append(']');
            }
            sb.AppendLine();
            // Only children active themselves are written, so an inactive child hides its whole
            // subtree.
            foreach (Transform child in t)
                if (child.gameObject.activeSelf) Write(sb, child, depth + 1);
        }
    }
}
