using System.Linq;
using Example;
using GameUI.States;
using Heyzap;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Plays the example's scene as its program does: the engine's state is static, so each test starts afresh.</summary>
    public static class Play
    {
        /// <summary>A fresh engine with the scene loaded and its first frame run.</summary>
        public static void Boot(string scene = "mainScene", int seed = 1, bool developer = false)
        {
            EngineHost.Reset();
            HeyzapAds.Reset();
            Random.InitState(seed);
            Scenes.developer = developer;
            Scenes.Register();
            EngineHost.LoadScene(scene);
            EngineHost.Frame();
        }

        /// <summary>Boots to the title screen and starts a round, past the tutorial.</summary>
        public static void StartRound(int seed = 1)
        {
            Boot(seed: seed);
            StartRoundFromTitle();
        }

        /// <summary>Waits for the title screen and starts a round, past the tutorial.</summary>
        public static void StartRoundFromTitle()
        {
            Do("wait 1.5");
            Do("click Start");
            if (State == "Tutorial")
            {
                Do("click OK");
            }
        }

        /// <summary>Runs a typed command of the example.</summary>
        public static void Do(string command) { Program.Run(command.Split(' ')); }

        /// <summary>Taps a screen point.</summary>
        public static void Tap(Vector2 point) { Do("tap " + point.x + " " + point.y); }

        /// <summary>The current state's name.</summary>
        public static string State { get { return StateMachine.get.currentState.stateName; } }

        /// <summary>The active scene object of this name.</summary>
        public static GameObject Find(string name) { return EngineHost.sceneObjects.First(delegate (GameObject go) { return go.name == name; }); }

        /// <summary>The text of the active Text of this name.</summary>
        public static string Text(string name) { return Find(name).GetComponent<Text>().text; }

        /// <summary>Where an object shows on screen.</summary>
        public static Vector2 ScreenPoint(Component component) { return Camera.main.WorldToScreenPoint(component.transform.position); }

        /// <summary>Advances frames until the condition holds, at most the given seconds; whether it held.</summary>
        public static bool Until(System.Func<bool> condition, float seconds)
        {
            for (float end = Time.realtimeSinceStartup + seconds; !condition(); EngineHost.Frame())
            {
                if (Time.realtimeSinceStartup > end)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
