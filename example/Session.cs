/*
 * Drives the simulated engine from typed commands. Start resets the host, registers the scenes and
 * loads the splash. Execute then parses each line into frames, key presses, messages or a listing.
 * Objects are addressed by slash paths with an optional "#N" suffix, the same form Show prints.
 * Requests such as a level load or quit are followed by Host.Flush, and most commands end with one
 * or more Host.Frame calls before the next line is read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Does Unity's part: builds the saved scenes and prefabs, runs frames and passes typed presses
    /// to the objects.
    /// </summary>
    public sealed class Session
    {
        public const string Commands = "commands: show, press NAME, hold NAME SECONDS, key KEYCODE, wait SECONDS, pause, quit";

        /// <summary>
        /// Caches, per script type, whether it declares an OnPress or OnClick method. The cache is
        /// static, so it is shared by every Session.
        /// </summary>
        static readonly Dictionary<Type, bool> s_Pressable = new Dictionary<Type, bool>();
        readonly TextWriter _output;

        public Session(TextWriter output)
        {
            _output = output;
        }

        /// <summary>Saved games live outside the checkout, under the user's local data folder.</summary>
        public static string DefaultDataPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ant-colony");

        public bool HasQuit => Host.HasQuit;

        /// <summary>Registers the scenes, loads scene 0 and runs the splash screen's frames.</summary>
        public void Start(string dataPath, int? seed = null, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
        {
            // Runs first, so the steps below work on host state reset with this data path and
            // platform.
            Host.Reset(dataPath, platform);
            if (seed.HasValue)
            {
                // The seed is set before any scene exists, so the scenes' random draws start from
                // it.
                UnityEngine.Random.seed = seed.Value;
            }
            // Subscribed before the first load, so the splash's own load is reported too.
            Host.LevelLoaded += name => _output.WriteLine("scene: " + name);
            Assets.Create();
            Scenes.Register();
            // LoadLevel only queues the load; Flush follows so the splash is in place before its
            // frames run.
            Application.LoadLevel(0);
            Host.Flush();
            // Two seconds outlasts the splash's 1.5 second delay, so the main menu is up when the
            // first command is read.
            Wait(2f);
        }

        public void Execute(string line)
        {
            // Splits into at most two words: the command and the rest. This keeps "press
            // Chooser/Red" or "press New Game" as one argument.
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
            // The last space separates hold's seconds. For "hold New Game 1.5", split is 8, which
            // gives the path "New Game" and 1.5 seconds, so names with spaces still work.
            int split = argument.LastIndexOf(' ');
            switch (words.Length > 0 ? words[0] : string.Empty)
            {
                case "show":
                    Show();
                    break;
                // A failed guard falls through to default, which prints the command list. Input
                // such as "press" with no name, "wait abc" or an unknown key only shows the usage.
                case "press" when argument.Length > 0:
                    Press(argument, 0f);
                    break;
                case "hold" when split > 0 && float.TryParse(argument.Substring(split + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                    Press(argument.Substring(0, split), seconds);
                    break;
                // Enum.TryParse ignores case and also takes numbers, so "key 27" means Escape.
                case "key" when Enum.TryParse(argument, true, out KeyCode key):
                    Host.PressKey(key);
                    break;
                // Invariant culture means the decimal separator is always a dot.
                case "wait" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float waitSeconds):
                    Wait(waitSeconds);
                    break;
                case "pause":
                    // Pause and resume are sent back to back, then one frame runs so scripts can
                    // react to the resume.
                    Host.Broadcast("OnApplicationPause", true);
                    Host.Broadcast("OnApplicationPause", false);
                    Host.Frame();
                    break;
                case "quit":
                    // Quit only requests; Flush applies it at once, so HasQuit is true before the
                    // next line is read.
                    Application.Quit();
                    Host.Flush();
                    break;
                default:
                    _output.WriteLine(Commands);
                    break;
            }
        }

        public void Wait(float seconds)
        {
            // Rounds to whole frames and always runs at least one. A wait of zero or less runs one
            // frame. A wait of 2.5 frame times runs 2, because Math.Round rounds halves to even.
            int frames = Math.Max(1, (int)Math.Round(seconds / Host.FrameTime));
            // Stops early once the host has quit, so no frames run after the quit.
            for (int i = 0; i < frames && !Host.HasQuit; i++)
            {
                Host.Frame();
            }
        }

        /// <summary>A tap, as NGUI sends it: OnPress(true), then OnPress(false) and OnClick on release.</summary>
        void Press(string path, float seconds)
        {
            GameObject target = Find(path);
            Collider collider = target != null ? target.GetComponent<Collider>() : null;
            // A disabled collider means "not now"; an object with no collider can still be
            // pressed.
            if (target == null || (collider != null && !collider.enabled))
            {
                _output.WriteLine(target == null ? "nothing active is named " + path : path + " can't be pressed now");
                return;
            }
            // DontRequireReceiver keeps objects without a handler from raising an error.
            target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            // Flushing between press and release applies any requests made in OnPress before the
            // hold time starts.
            Host.Flush();
            Wait(seconds);
            if (target != null)
            {
                target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            }
            Host.Flush();
            // One more frame lets scripts react to the click before the next command.
            Host.Frame();
        }

        /// <summary>
        /// Finds an active object by name, or by a path that starts at any object; "Name#2" is the
        /// second active object of that name.
        /// </summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            // Only the first part searches every object, at any depth; later parts search direct
            // children. For example, "Chooser/Red" is the Red child of the first active Chooser.
            GameObject current = Pick(Host.Objects(), parts[0]);
            for (int i = 1; i < parts.Length && current != null; i++)
            {
                current = Pick(Children(current), parts[i]);
            }
            return current;
        }

        static GameObject Pick(IEnumerable<GameObject> candidates, string part)
        {
            string name = part;
            int index = 1;
            int hash = part.LastIndexOf('#');
            // Requiring hash > 0 keeps a name that starts with "#" whole, and a suffix that is not
            // a number stays part of the name. "Name#0" or a negative number leaves the index
            // below one, so nothing matches.
            if (hash > 0 && int.TryParse(part.Substring(hash + 1), out int number))
            {
                name = part.Substring(0, hash);
                index = number;
            }
            foreach (GameObject candidate in candidates)
            {
                // Only active namesakes are counted, so "#2" is the second active one in
                // enumeration order.
                if (candidate.activeInHierarchy && candidate.name == name && --index == 0)
                {
                    return candidate;
                }
            }
            return null;
        }

        static IEnumerable<GameObject> Children(GameObject gameObject)
        {
            // Yields children in transform order, which gives Pick and Describe their numbering.
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                yield return gameObject.transform.GetChild(i).gameObject;
            }
        }

        /// <summary>
        /// Lists the loaded scene, then every active object that shows something or takes a press.
        /// </summary>
        void Show()
        {
            _output.WriteLine("scene: " + Application.loadedLevelName);
            // Starts at the root objects with an empty prefix; each level appends "name/".
            Describe(Host.Roots(), string.Empty);
        }

        /// <summary>Objects that share a name with an active sibling are told apart as Name#1, Name#2...</summary>
        void Describe(IEnumerable<GameObject> objects, string parentPath)
        {
            List<GameObject> active = new List<GameObject>(objects).FindAll(o => o.activeInHierarchy);
            foreach (GameObject gameObject in active)
            {
                // Namesakes are counted among active siblings only, so an inactive twin does not
                // shift the numbers. For two active siblings named Button, the second prints as
                // Button#2.
                List<GameObject> namesakes = active.FindAll(o => o.name == gameObject.name);
                string path = parentPath + gameObject.name + (namesakes.Count > 1 ? "#" + (namesakes.IndexOf(gameObject) + 1) : string.Empty);
                string details = Details(gameObject);
                // An object with nothing to show is not printed, but its children are still
                // walked.
                if (details.Length > 0)
                {
                    _output.WriteLine(path + details);
                }
                Describe(Children(gameObject), path + "/");
            }
        }

        static string Details(GameObject gameObject)
        {
            StringBuilder details = new StringBuilder();
            foreach (UIWidget widget in Array.FindAll(gameObject.GetComponents<UIWidget>(), w => w.enabled))
            {
                if (widget is UILabel label)
                {
                    // Line breaks are shown as " | " so each object stays on one output line.
                    details.Append(" \"").Append(label.text.Replace("\n", " | ")).Append('"');
                }
                if (widget is UISprite sprite)
                {
                    details.Append(" sprite=").Append(sprite.spriteName);
                }
                // Only a non-white tint is printed, in hex; ColorToInt packs the channels with
                // alpha in the low byte, which the shift drops.
                if (widget.color != Color.white)
                {
                    details.Append(" color=").Append(NGUIMath.DecimalToHex(NGUIMath.ColorToInt(widget.color) >> 8));
                }
            }
            UISlider slider = gameObject.GetComponent<UISlider>();
            if (slider != null)
            {
                // Two decimals in invariant culture, so a slider at 0.5 prints "value=0.50".
                details.Append(" value=").Append(slider.value.ToString("0.00", CultureInfo.InvariantCulture));
            }
            UIToggle toggle = gameObject.GetComponent<UIToggle>();
            if (toggle != null)
            {
                details.Append(toggle.value ? " [on]" : " [off]");
            }
            Collider collider = gameObject.GetComponent<Collider>();
            // Uses the same collider rule as Press: marked pressable when some script handles
            // OnPress or OnClick, and the collider is missing or enabled.
            if ((collider == null || collider.enabled) && Array.Exists(gameObject.GetComponents<MonoBehaviour>(), Pressable))
            {
                details.Append(" (press)");
            }
            return details.ToString();
        }

        static bool Pressable(MonoBehaviour script)
        {
            Type type = script.GetType();
            // Reflection runs once per type; later calls read the cache.
            if (!s_Pressable.TryGetValue(type, out bool pressable))
            {
                // NonPublic finds private handlers declared on the type itself, but GetMethods
                // does not return private methods of base classes. Any method with a matching name
                // counts, whatever its parameters.
                BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                s_Pressable[type] = pressable = Array.Exists(type.GetMethods(flags), m => m.Name == "OnPress" || m.Name == "OnClick");
            }
            return pressable;
        }
    }
}
