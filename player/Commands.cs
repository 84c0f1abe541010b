// The player's input commands: wait, click, key, tree, scene, load, quit.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class Commands
    {
        /// <summary>Registers the scenes and prefabs and loads the first scene.</summary>
        public static void Start()
        {
            Scenes.RegisterAll();
            SceneManager.LoadScene(Program.FirstScene);
        }

        /// <summary>Runs one command line; false when the run is to end.</summary>
        public static bool Run(string line, TextWriter output)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#")) return true;
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "wait":
                    Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                    break;
                case "click":
                    var target = GameObject.Find(arg);
                    if (target == null) { output.WriteLine($"no active object at '{arg}'"); break; }
                    EventSystem.Click(target);
                    Settle();
                    break;
                case "key":
                    if (!Enum.TryParse<KeyCode>(arg, true, out var key)) { output.WriteLine($"unknown key '{arg}'"); break; }
                    Input.Key(key);
                    Settle();
                    break;
                case "tree":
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
                    output.WriteLine($"unknown command '{parts[0]}' (wait SECONDS, click PATH, key NAME, tree [PATH], scene, load NAME, quit)");
                    break;
            }
            return !Application.QuitRequested;
        }

        /// <summary>Runs frames until the fed input has been pressed and released.</summary>
        static void Settle()
        {
            while (Input.Pending) Engine.Step();
            Engine.Step();
        }

        static readonly string[] Shown = { "text", "sprite", "fillAmount", "value", "isOn", "interactable", "isPlaying", "clip", "AnimationName" };

        /// <summary>The active hierarchy with each text, image, fill and value: what the screen shows.</summary>
        public static string Tree(string path = "")
        {
            var sb = new StringBuilder();
            if (string.IsNullOrEmpty(path))
                foreach (var r in Engine.Roots.Where(r => r.activeInHierarchy)) Write(sb, r.transform, 0);
            else
            {
                var go = GameObject.Find(path);
                if (go == null) sb.AppendLine($"no active object at '{path}'"); else Write(sb, go.transform, 0);
            }
            return sb.ToString();
        }
        static void Write(StringBuilder sb, Transform t, int depth)
        {
            sb.Append(new string(' ', depth * 2)).Append(t.name);
            foreach (var c in t.GetComponents<Component>())
            {
                if (c is Transform) continue;
                sb.Append(" [").Append(c.GetType().Name);
                foreach (var name in Shown)
                {
                    var p = c.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                    if (p == null || p.GetIndexParameters().Length > 0) continue;
                    object v;
                    try { v = p.GetValue(c); } catch { continue; }
                    if (v == null || v is bool b && (name == "interactable" ? b : !b) && name != "isOn") continue;
                    if (v is UnityEngine.Object o) v = o ? o.name : null;
                    if (v == null) continue;
                    sb.Append(' ').Append(name).Append('=').Append(v is string s ? '"' + s.Replace("\n", "\\n") + '"' : v is float f ? f.ToString("0.##", CultureInfo.InvariantCulture) : v);
                }
                var color = c.GetType().GetProperty("color", BindingFlags.Public | BindingFlags.Instance);
                if (color?.PropertyType == typeof(Color) && ((Color)color.GetValue(c)).a < 1f)
                    sb.Append(" alpha=").Append(((Color)color.GetValue(c)).a.ToString("0.##", CultureInfo.InvariantCulture));
                sb.Append(']');
            }
            sb.AppendLine();
            foreach (Transform child in t)
                if (child.gameObject.activeSelf) Write(sb, child, depth + 1);
        }
    }
}
