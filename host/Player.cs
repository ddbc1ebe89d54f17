// The player's side of the host: boots a scene, runs frames, and turns typed commands into touches, keys and taps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Drives a booted scene from outside: each command that acts on the scene ends by running
    /// engine time through Wait, so the frames after a tap, key or swipe play out before the next
    /// command is read.
    /// </summary>
    public class Player
    {
        /// <summary>
        /// The scene table and the prefab table become the engine's hooks, and the prefab cache is
        /// emptied, all before LoadScene; a second of running afterwards lets the loaded scene's
        /// objects start before the first command.
        /// </summary>
        public static Player Boot(string scene)
        {
            Engine.Reset();
            Engine.SceneBuilder = Scenes.Build;
            Engine.Prefabs = Prefabs.Get;
            Prefabs.Clear();
            Engine.LoadScene(scene);
            Player player = new Player();
            player.Wait(1f);
            return player;
        }

        /// <summary>Runs one typed command and returns what it prints.</summary>
        public string Command(string line)
        {
            // At most two parts are kept, the command and the rest, so "tap Play Button" gives
            // "tap" and "Play Button"; Trim drops spaces left before the argument. Program skips
            // blank lines, so words[0] exists for its calls.
            string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "tap":
                    return Tap(arg) ? "" : "no active button named " + arg;
                case "swipe":
                    return Swipe(arg) ? "" : "swipe left|right|up|down";
                case "key":
                    // The keys are queued, then 0.1 seconds run so the frames can read them.
                    Input.QueueKeys(arg);
                    Wait(0.1f);
                    return "";
                case "wait":
                    float seconds;
                    // With the invariant culture, "0.5" parses the same under any system locale;
                    // "abc" or a missing number gets the usage line and runs no time.
                    if (!float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
                    {
                        return "wait SECONDS";
                    }
                    Wait(seconds);
                    return "";
                case "screen":
                    return Screen();
                default:
                    // "quit" also lands here if it reaches Command; Program stops on it before
                    // calling.
                    return "commands: tap NAME, swipe left|right|up|down, key NAME, wait SECONDS, screen, quit";
            }
        }

        public void Wait(float seconds)
        {
            Engine.Run(seconds);
        }

        /// <summary>Runs the onClick of the active button on the object of that name, then a frame.</summary>
        public bool Tap(string name)
        {
            // Objects are matched by exact name. When several active objects share it, the first
            // in AllObjects order with an enabled, interactable Button wins, and an object without
            // one is passed over rather than ending the search.
            UnityEngine.UI.Button button = Engine.AllObjects
                .Where(g => g.activeInHierarchy && g.name == name)
                .Select(g => g.GetComponent<UnityEngine.UI.Button>())
                .FirstOrDefault(b => b != null && b.enabled && b.interactable);
            if (button == null)
            {
                return false;
            }
            // The listeners are called directly, with no pointer event or raycast, so a button
            // under another panel still fires.
            button.onClick.Invoke();
            Wait(0.1f);
            return true;
        }

        /// <summary>A finger drawn across the middle of the screen over a few frames.</summary>
        public bool Swipe(string direction)
        {
            Vector2 dir;
            switch (direction)
            {
                case "left": dir = new Vector2(-1, 0); break;
                case "right": dir = new Vector2(1, 0); break;
                case "up": dir = new Vector2(0, 1); break;
                case "down": dir = new Vector2(0, -1); break;
                default: return false;
            }
            // The finger starts at the screen's centre; each move is 0.4 of the screen width split
            // over five steps, for up and down too. On a 1080-wide screen that is 86.4 a move and
            // 432 in all.
            Vector2 start = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            const int steps = 5;
            Vector2 step = dir * (UnityEngine.Screen.width * 0.4f / steps);
            // Seven touches are queued: one Began at the centre, five Moved each carrying the step
            // as its delta, and one Ended at the last point, each with one frame's deltaTime.
            Input.QueueTouches(new Touch { position = start, phase = TouchPhase.Began, deltaTime = Engine.FrameTime, tapCount = 1 });
            for (int i = 1; i <= steps; i++)
            {
                Input.QueueTouches(new Touch { position = start + step * i, deltaPosition = step, phase = TouchPhase.Moved, deltaTime = Engine.FrameTime, tapCount = 1 });
            }
            Input.QueueTouches(new Touch { position = start + step * steps, phase = TouchPhase.Ended, deltaTime = Engine.FrameTime, tapCount = 1 });
            // A full second runs so the queued touches and what they set off can play out.
            Wait(1f);
            return true;
        }

        /// <summary>The active texts and buttons, one a line.</summary>
        public string Screen()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("scene: ").Append(Engine.SceneName);
            // Only objects active in the hierarchy are listed, and disabled behaviours are
            // skipped. Each component is checked on its own, so an object with a Button and a Text
            // gives two lines, in component order.
            foreach (GameObject g in Engine.AllObjects.Where(g => g.activeInHierarchy))
            {
                foreach (Component c in g.GetComponents<Component>())
                {
                    if (c is Behaviour b && !b.enabled)
                    {
                        continue;
                    }
                    if (c is UnityEngine.UI.Button)
                    {
                        // A button is shown in brackets by its object's name, the name that tap
                        // takes.
                        sb.Append("\n[").Append(g.name).Append(']');
                    }
                    else if (c is UnityEngine.UI.Text t && !string.IsNullOrEmpty(t.text))
                    {
                        // Newlines in the text become spaces, so each entry stays on one line.
                        sb.Append("\n").Append(g.name).Append(": ").Append(t.text.Replace("\n", " "));
                    }
                    else if (c is TMPro.TMP_Text tmp && !string.IsNullOrEmpty(tmp.text))
                    {
                        sb.Append("\n").Append(g.name).Append(": ").Append(tmp.text.Replace("\n", " "));
                    }
                }
            }
            return sb.ToString();
        }

        public void Quit()
        {
            // PlayerPrefs values written during the session are saved on the way out.
            PlayerPrefs.Save();
        }
    }
}
