/*
 * Starts the game from the command line and then drives it from typed commands. Main sets the
 * developer flag, registers the scenes and picks a scene: the first argument not starting with
 * "--", or mainScene if there is none. It loads that scene and runs one frame before the prompt.
 * Each input line is trimmed, split on spaces and handed to Run until quit or the end of input.
 * Run turns each press or click into EngineHost input followed by one frame, and Look prints what
 * is on screen and where to tap the animals in view.
 */
using System;
using System.Globalization;
using System.Linq;
using Gameplay.Animals;
using Gameplay.Player;
using GameUI.States;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The start: does the host's part (loads the first scene, runs the frames) and plays from typed commands.
    /// </summary>
    public static class Program
    {
        /// <summary>dotnet run --project example [-- SCENE] [--developer]</summary>
        public static void Main(string[] args)
        {
            // Must be set before the scene loads, because BuildMainScene reads Scenes.developer
            // while it builds the developer-mode object and the debug ads button.
            Scenes.developer = args.Contains("--developer");
            Scenes.Register();
            // With "-- Lake --developer" the scene is Lake: flags are skipped wherever they sit,
            // and any later word that is not a flag is ignored.
            string scene = args.FirstOrDefault(delegate (string arg) { return !arg.StartsWith("--"); }) ?? "mainScene";
            // mainScene is not in Scenes.locations, so it is let through on its own; the check is
            // case-sensitive, so "lake" falls back to mainScene.
            if (scene != "mainScene" && !Scenes.locations.Contains(scene))
            {
                Console.WriteLine("Unknown scene " + scene + ": the scenes are mainScene, " + string.Join(", ", Scenes.locations) + ". Loading mainScene.");
                scene = "mainScene";
            }
            EngineHost.LoadScene(scene);
            EngineHost.Frame();
            Console.WriteLine("Commands: wait S, tap X Y, hold X Y, release, click BUTTON, back, look, quit");
            string line;
            // ReadLine gives null at the end of input, which ends the loop just as quit does.
            // RemoveEmptyEntries lets extra spaces pass, and a blank line becomes an empty array
            // that Run ignores.
            while ((line = Console.ReadLine()) != null && Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries))) { }
        }

        /// <summary>Runs one typed command; false on quit.</summary>
        public static bool Run(string[] words)
        {
            if (words.Length == 0) return true;
            // wait takes seconds, tap and hold a screen point.
            int count = words[0] == "wait" ? 1 : (words[0] == "tap" || words[0] == "hold" ? 2 : 0);
            // count is 0 for every other command, so the loop below does nothing for them and
            // their extra words go unchecked.
            float[] numbers = new float[count];
            for (int i = 0; i < count; i++)
            {
                // A missing or unparsable number prints the usage and skips the command. The
                // invariant culture makes "0.5" parse in any locale, while "0,5" is rejected.
                if (i + 1 >= words.Length || !float.TryParse(words[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]))
                {
                    Console.WriteLine("Usage: " + (count == 1 ? "wait S" : words[0] + " X Y"));
                    return true;
                }
            }
            switch (words[0])
            {
                case "wait": EngineHost.Advance(numbers[0]); break;
                // Down and up each get their own frame, so the scripts see the press in one frame
                // and the release in the next.
                case "tap":
                    EngineHost.MouseDown(new Vector2(numbers[0], numbers[1]));
                    EngineHost.Frame();
                    EngineHost.MouseUp();
                    EngineHost.Frame();
                    break;
                // hold leaves the pointer down across later commands, such as wait, until release.
                case "hold":
                    EngineHost.MouseDown(new Vector2(numbers[0], numbers[1]));
                    EngineHost.Frame();
                    break;
                case "release":
                    EngineHost.MouseUp();
                    EngineHost.Frame();
                    break;
                case "click":
                    // The rest of the line is the name, so "click See Other" looks for a button
                    // named "See Other".
                    string name = string.Join(" ", words.Skip(1));
                    // The first object in sceneObjects carrying a Button with exactly that name
                    // wins. onClick is invoked directly, so the button's place on screen plays no
                    // part.
                    var button = EngineHost.sceneObjects.Select(delegate (GameObject go) { return go.GetComponent<Button>(); }).FirstOrDefault(delegate (Button candidate) { return candidate != null && candidate.name == name; });
                    if (button == null) Console.WriteLine("No button " + name + " on screen.");
                    else button.onClick.Invoke();
                    // A frame runs even when no button matched.
                    EngineHost.Frame();
                    break;
                case "back":
                    // Only a key-up of Escape is sent, with no key-down, followed by one frame.
                    EngineHost.KeyUp(KeyCode.Escape);
                    EngineHost.Frame();
                    break;
                case "look": Look(); break;
                case "quit": return false;
                default: Console.WriteLine("Unknown command: " + words[0]); break;
            }
            return true;
        }

        /// <summary>
        /// Prints the current state's texts and buttons, the active weapon and each enabled animal
        /// with a tap command for it.
        /// </summary>
        private static void Look()
        {
            var state = StateMachine.get.currentState;
            // The time scale is printed with two decimals, so 0.2 shows as 0.20.
            Console.WriteLine("State: " + state.stateName + ", time scale " + Time.timeScale.ToString("0.00", CultureInfo.InvariantCulture));
            foreach (var text in state.GetComponentsInChildren<Text>())
                Console.WriteLine("  " + text.name + ": " + text.text);
            foreach (var button in state.GetComponentsInChildren<Button>())
                Console.WriteLine("  [" + button.name + "] at " + (Vector2)button.transform.position);
            var weapon = PlayerBehaviour.get.weaponController.currentWeaponBehaviour;
            // currentWeaponBehaviour may be null, and then the weapon line is left out.
            if (weapon != null) Console.WriteLine("Weapon: " + weapon.weaponName + ", ammo " + weapon.currentAmmo);
            var camera = Camera.main;
            // Only enabled AnimalBehaviour components count; GetComponent also finds subclasses,
            // so angry and powerup ducks are listed too.
            foreach (var animal in EngineHost.sceneObjects.Select(delegate (GameObject go) { return go.GetComponent<AnimalBehaviour>(); }).Where(delegate (AnimalBehaviour candidate) { return candidate != null && candidate.enabled; }))
            {
                // In the screen point, x and y are pixels and z is the depth in front of the
                // camera.
                var point = camera.WorldToScreenPoint(animal.transform.position);
                // A point is offered as a tap only when it is in front of the camera and inside
                // the screen. For example, (640.4, 359.6, 25.3) prints "25 m away: tap 640 360".
                string where = point.z > 0 && point.x >= 0 && point.x < Screen.width && point.y >= 0 && point.y < Screen.height
                    ? "tap " + Math.Round(point.x) + " " + Math.Round(point.y) : "off screen";
                // Replace drops any "(Clone)" from the name.
                Console.WriteLine("  " + animal.name.Replace("(Clone)", "") + " " + Mathf.RoundToInt(point.z) + " m away: " + where);
            }
        }
    }
}
