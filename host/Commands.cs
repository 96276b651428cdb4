// The typed commands: click, hold, drag, key, wait, show, quit.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class Commands
    {
        /// <summary>Runs one command line; false once the program should exit.</summary>
        public static bool Run(string line)
        {
            // Splitting on a null separator array splits on any whitespace, and RemoveEmptyEntries
            // drops the gaps, so "click   Play" gives two words; a blank line gives none, command
            // becomes "", and it ends at the unknown-command message.
            string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            string command = w.Length == 0 ? "" : w[0];
            // Each word after the command is an argument, so "hold Play" (2 words, 3 needed) only
            // prints the message; the loop keeps running because true is returned.
            if (w.Length < Arguments(command) + 1) { Console.WriteLine("Missing argument: " + line); return true; }
            switch (command)
            {
                case "click": Click(w[1]); break;
                case "hold": Hold(w[1], Seconds(w[2])); break;
                case "drag": Drag(w[1], w[2]); break;
                case "key": Key(w[1], Seconds(w[2])); break;
                case "wait": Engine.Run(Seconds(w[1])); break;
                case "show": Show(); break;
                // Quit is the only command that returns false.
                case "quit": Engine.Quit(); return false;
                default: Console.WriteLine("Unknown command: " + line); break;
            }
            return true;
        }

        /// <summary>
        /// Unknown commands need 0 arguments so they pass the count check and reach the default
        /// message.
        /// </summary>
        static int Arguments(string command)
        {
            switch (command)
            {
                case "click": case "wait": return 1;
                case "hold": case "drag": case "key": return 2;
                default: return 0;
            }
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse the same under every locale; a word that is not
        /// a number makes float.Parse throw a FormatException.
        /// </summary>
        static float Seconds(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        // NAME or NAME#N: the Nth active object of that name (from 1, in the order the engine holds them).
        public static GameObject Find(string name)
        {
            // "Button#2" gives hash 6 and n 2, so plain is "Button" and one match is skipped; with
            // no '#' or a non-number after it ("A#b"), the whole text is the name and n is 1.
            int hash = name.LastIndexOf('#'), n;
            if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out n)) { hash = name.Length; n = 1; }
            string plain = name.Substring(0, hash);
            // Only objects active in the hierarchy are counted, so N indexes among active ones;
            // "#0" gives Skip(-1), which skips nothing and so returns the first.
            GameObject go = Engine.Objects.Where(o => o.name == plain && o.activeInHierarchy).Skip(n - 1).FirstOrDefault();
            if (go == null) Console.WriteLine("No active object named " + name);
            return go;
        }

        public static void Click(string name)
        {
            // A missing object was already reported by Find; an object found without a Button
            // returns quietly with no message.
            Button button = Find(name)?.GetComponent<Button>();
            if (button == null) return;
            // The engine steps once after the click, as it does after hold and drag.
            button.OnPointerClick(new PointerEventData());
            Engine.Step();
        }

        static void Hold(string name, float seconds)
        {
            GameObject go = Find(name);
            if (go == null) return;
            PointerEventData data = new PointerEventData { position = go.transform.position };
            // Every component that handles the event gets it, not only the first. The same data
            // object goes to the down and up calls.
            foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
            // The press lasts this many seconds of engine time between down and up.
            Engine.Run(seconds);
            foreach (IPointerUpHandler h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
            Engine.Step();
        }

        // The UI is a screen-space overlay: a UI object's world position is its screen position.
        static void Drag(string name, string onto)
        {
            GameObject go = Find(name), target = Find(onto);
            if (go == null || target == null) return;
            PointerEventData data = new PointerEventData { position = go.transform.position };
            foreach (IBeginDragHandler h in go.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(data);
            // Begin sees the source position; the one drag call and the end call both see the
            // target, with no steps in between.
            data.position = target.transform.position;
            foreach (IDragHandler h in go.GetComponents<IDragHandler>()) h.OnDrag(data);
            foreach (IEndDragHandler h in go.GetComponents<IEndDragHandler>()) h.OnEndDrag(data);
            Engine.Step();
        }

        static void Key(string key, float seconds)
        {
            KeyCode code;
            // The match ignores case, so "space" finds KeyCode.Space.
            if (!Enum.TryParse(key, true, out code)) { Console.WriteLine("No key named " + key); return; }
            Input.SetKey(code, true);
            Engine.Run(seconds);
            // Unlike click, hold and drag, no engine step follows the release.
            Input.SetKey(code, false);
        }

        public static void Show()
        {
            Console.WriteLine("Scene: " + Engine.ActiveScene);
            // Objects print in the engine's order; one with a FadeUI is listed as a panel before
            // its own text.
            foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy))
            {
                if (go.GetComponent<FadeUI>() != null) Console.WriteLine("Panel: " + go.name);
                Text text = go.GetComponent<Text>();
                // Newlines become " / " so each text stays on one console line; empty texts are
                // skipped.
                if (text != null && text.text.Length > 0) Console.WriteLine("  " + go.name + ": " + text.text.Replace("\n", " / "));
            }
            StageManager sm = UnityEngine.Object.FindObjectOfType<StageManager>();
            // The battle and plane lines print only while a StageManager exists and has a plane.
            if (sm != null && sm.Plane != null)
            {
                Plane p = sm.Plane;
                Console.WriteLine(string.Format("Battle: stage {0} {1}, camera {2} at x {3:0}, gold {4}, kills {5} of {6}, soldiers {7}, enemies {8}",
                    sm.StageId, sm.States, sm.CameraController.States, sm.CameraController.transform.position.x, sm.GoldValue,
                    sm.KillEnemyCount, sm.AllEnemyCount, sm.ActorGroupManager.GetActorList().Count, sm.Enemies.Count(e => !e.dead)));
                // A negative ShootAmount prints no " xN" suffix. The button list leaves out
                // disabled buttons and "Pause", and gives each one's sprite name.
                Console.WriteLine(string.Format("Plane: {0} at ({1:0}, {2:0}), HP {3:0}/{4:0}, oil {5:0}/{6}, weapon {7}{8}; buttons [{9}]",
                    p.states, p.transform.position.x, p.transform.position.y, p.CurrentHp, p.Hp, p.Oil, p.MaxOil, p.CurrentAttackType,
                    p.ShootAmount < 0 ? "" : " x" + p.ShootAmount, string.Join(", ", sm.BattlePanel.GetComponentsInChildren<Button>()
                        .Where(b => b.enabled && b.name != "Pause").Select(b => b.name + " " + b.GetComponent<Image>().sprite?.name))));
            }
            // The player line needs an account; without one the output ends after the battle
            // lines.
            if (PlayerData.Account == null) return;
            Console.WriteLine(string.Format("Player: gold {0}, diamonds {1}, stage {2}, groups [{3}] [{4}] [{5}], reserve [{6}]",
                PlayerData.Account.Gold, PlayerData.Account.Diamond, PlayerData.Account.StageLv,
                Troops(PlayerData.Battle.Group1), Troops(PlayerData.Battle.Group2), Troops(PlayerData.Battle.Group3),
                Troops(PlayerData.Battle.ReserveUnits)));
        }

        static string Troops(System.Collections.Generic.IDictionary<int, int> group)
        {
            // Each entry prints as value "x" key, so {10101: 3} gives "3x10101".
            return string.Join(", ", group.Select(kv => kv.Value + "x" + kv.Key));
        }
    }
}
