// The touchscreen and display stand-in: runs the host's commands on the live game and runs the frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Shell
    {
        /// <summary>Game time that passes after each command.</summary>
        private const float Settle = 1f;

        /// <summary>
        /// Runs the scenes' registration before loading scene 0, then lets one Settle span of game
        /// time pass so start-up work is done before the first command is read. GAME_SERVER_DIR is
        /// only defaulted to the server folder beside the program when the environment leaves it
        /// unset.
        /// </summary>
        public static void Start()
        {
            var data = AppContext.BaseDirectory;
            if (Environment.GetEnvironmentVariable("GAME_SERVER_DIR") == null)
                Environment.SetEnvironmentVariable("GAME_SERVER_DIR", Path.Combine(data, "server"));
            Scenes.Register();
            Player.LoadScene(0);
            Run(Settle);
        }

        /// <summary>Runs one command line; false once the game has quit.</summary>
        public static bool Execute(string line, TextWriter output)
        {
            // Splits into the command word and the rest of the line at the first run of spaces, so
            // "tap GameManager.Play  x" gives "tap" and "GameManager.Play  x"; a blank line does
            // nothing and keeps the loop going.
            var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return true;
            var arg = parts.Length > 1 ? parts[1].Trim() : null;
            switch (parts[0])
            {
                // Show only reads the scene, so it returns without running frames and game time
                // stands still.
                case "show":
                    Show(output);
                    return true;
                case "tap":
                    Tap(arg, output);
                    break;
                case "swipe":
                    Swipe(arg, output);
                    break;
                case "back":
                    Input.PressKey("escape");
                    break;
                case "open":
                case "close":
                    Window(parts[0] == "open", arg, output);
                    break;
                case "wait":
                    // Wait runs the given seconds in place of Settle; the invariant culture makes
                    // "0.5" parse the same under any locale.
                    Run(float.Parse(arg, CultureInfo.InvariantCulture));
                    return !Application.quitRequested;
                case "quit":
                    return false;
                default:
                    output.WriteLine("unknown command: " + parts[0]);
                    return true;
            }
            // Tap, swipe, back, open and close each fall through to here, so every one of them is
            // followed by Settle seconds of frames; the false return once the game asks to quit
            // ends the read loop in Main.
            Run(Settle);
            return !Application.quitRequested;
        }

        public static void Run(float seconds)
        {
            // The end time is fixed once before the loop, so the frames stop when Time.time
            // reaches the start time plus seconds, or earlier on a quit request.
            for (float end = Time.time + seconds; Time.time < end && !Application.quitRequested;)
                Player.Frame();
        }

        private static IEnumerable<GameObject> Live()
        {
            return Player.Roots.SelectMany(Player.Hierarchy).Where(go => go.activeInHierarchy);
        }

        private static string PathOf(Transform t)
        {
            // Builds a slash path from the root down, such as "GameManager/mainRowLine/Text".
            return t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;
        }

        private static void Show(TextWriter output)
        {
            foreach (var go in Live())
            {
                // Hidden-at-start panels that are active now are the ones listed as open.
                if (Scenes.panels.Contains(go))
                    output.WriteLine(PathOf(go.transform) + " (open)");
                var text = go.GetComponent(typeof(Text)) as Text;
                // Empty texts are printed, as "_", only for answer-row cells, so unfound letters
                // still show as boxes.
                if (text != null && text.enabled && (text.text != "" || Cell(go)))
                    output.WriteLine(PathOf(go.transform) + ": " + (text.text == "" ? "_" : text.text.Replace("\n", " | ")));
            }
        }

        // The letter of an answer row's cell, which shows as an empty box until it is found.
        private static bool Cell(GameObject go)
        {
            return go.transform.parent != null && go.transform.parent.gameObject.GetComponent(typeof(WordWriteText)) != null;
        }

        private static Component Find(Type type, string objectName)
        {
            var all = Player.Roots.SelectMany(Player.Hierarchy)
                .Where(go => objectName == null || go.name == objectName)
                .Select(go => go.GetComponent(type)).Where(c => c != null);
            // A null name matches every object; an active match wins, and an inactive one is the
            // fallback.
            return all.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? all.FirstOrDefault();
        }

        // What a button wired to Type.Method in the scene does.
        private static void Tap(string arg, TextWriter output)
        {
            // The argument reads "Type.Method" with an optional value after a space, such as
            // "GameManager.Play 3"; the text before the last dot must be a name in
            // Scenes.buttonTargets.
            var words = arg.Split(' ', 2);
            var dot = words[0].LastIndexOf('.');
            var type = Scenes.buttonTargets.FirstOrDefault(t => t.Name == words[0].Substring(0, dot));
            var target = type == null ? null : Find(type, null);
            var argCount = words.Length > 1 ? 1 : 0;
            // The method is chosen by name and by parameter count: one when a value follows, none
            // otherwise.
            var method = type?.GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == words[0].Substring(dot + 1) && m.GetParameters().Length == argCount);
            if (target == null || method == null)
            {
                output.WriteLine("no button for " + words[0]);
                return;
            }
            var args = argCount == 0 ? new object[0] : new[] { Convert(words[1], method.GetParameters()[0].ParameterType) };
            // A button that is switched off (a locked chapter or level) does not answer the tap.
            var pressed = args.Length == 1 ? args[0] as GameObject ?? (args[0] as Component)?.gameObject : null;
            if (pressed != null && pressed.GetComponent(typeof(Button)) is Button off && !off.interactable)
                return;
            try
            {
                // A handler that returns an IEnumerator is started as a coroutine on the target,
                // and an exception thrown inside the handler is logged rather than ending the
                // shell.
                var result = method.Invoke(target, args);
                if (result is System.Collections.IEnumerator routine)
                    ((MonoBehaviour)target).StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // What a scene button does to a window: shows it, or, as a button inside it, hides it, and a
        // window that the back key lists leaves that list.
        private static void Window(bool open, string name, TextWriter output)
        {
            // The window is found by object name through its Transform, preferring an active one.
            var window = name == null ? null : Find(typeof(Transform), name)?.gameObject;
            if (window == null)
            {
                output.WriteLine("no window " + name);
                return;
            }
            if (!open)
                (window.GetComponent(typeof(EscapeScipt)) as EscapeScipt)?.RemoveEscape();
            window.SetActive(open);
        }

        private static object Convert(string value, Type type)
        {
            // Strings pass as they are, bools go through bool.Parse ("true" or "false"), and other
            // primitives are parsed with the invariant culture; any other type is looked up in the
            // scene by object name.
            if (type == typeof(string))
                return value;
            if (type == typeof(bool))
                return bool.Parse(value);
            if (type.IsPrimitive)
                return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            if (type == typeof(InputField))
            {
                // The text the player typed into the field that the button reads.
                var field = new GameObject("InputField").AddComponent<InputField>();
                field.text = value;
                return field;
            }
            // A GameObject parameter is found through its Transform, then its object is returned.
            var c = Find(type == typeof(GameObject) ? typeof(Transform) : type, value);
            // A toggle that the player taps turns over before the handler wired to it runs.
            if (c is Toggle toggle)
                toggle.isOn = !toggle.isOn;
            return type == typeof(GameObject) ? (object)c?.gameObject : c;
        }

        // Touches the circle's letter tiles in order, lifting off each before the next, then lets go.
        private static void Swipe(string letters, TextWriter output)
        {
            // Each letter takes the first live tile showing it that has not been used yet, so
            // "aab" needs two separate "a" tiles.
            var used = new List<CircleWordScript>();
            Input.fingerDown = true;
            foreach (var letter in letters.Where(ch => !char.IsWhiteSpace(ch)))
            {
                var tile = Live().Select(go => go.GetComponent(typeof(CircleWordScript)) as CircleWordScript)
                    .FirstOrDefault(t => t != null && t.GetWord() == letter.ToString() && !used.Contains(t));
                if (tile == null)
                {
                    output.WriteLine("no letter " + letter + " on the circle");
                    break;
                }
                used.Add(tile);
                // The tile's collider stays touched for two frames and is released for one, before
                // the next letter.
                Input.touched = tile.GetComponentsInChildren<Collider>().FirstOrDefault();
                Player.Frame();
                Player.Frame();
                Input.touched = null;
                Player.Frame();
            }
            // The finger is lifted even when a letter was missing, and one more frame lets the
            // game see the release.
            Input.fingerDown = false;
            Player.Frame();
        }
    }
}
