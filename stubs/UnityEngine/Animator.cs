// Stand-in for the Unity engine's Animator (UnityEngine), driven by a small controller that the host gives in
// place of the animator controller asset: states with a length, animation events, transitions on a trigger or
// on an int parameter above 0, and a next state when a state ends. Nothing is animated on screen.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>The host's form of an animator controller asset.</summary>
    public class RuntimeAnimatorController : Object
    {
        internal class State
        {
            public float length;
            public string next;
            public List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();
        }

        internal readonly string entry;
        internal readonly Dictionary<string, State> states = new Dictionary<string, State>();
        internal readonly List<string[]> transitions = new List<string[]>();

        public RuntimeAnimatorController(string entryState) { this.entry = entryState; }

        /// <summary>A state that loops, or goes on to next when its length has played.</summary>
        public RuntimeAnimatorController AddState(string name, float length, string next = null)
        {
            this.states[name] = new State { length = length, next = next };
            return this;
        }

        /// <summary>At this time of the state, calls the method of that name on the object's scripts.</summary>
        public RuntimeAnimatorController AddEvent(string state, float time, string functionName)
        {
            this.states[state].events.Add(new KeyValuePair<float, string>(time, functionName));
            return this;
        }

        /// <summary>From a state to another, on a trigger or an int parameter above 0.</summary>
        public RuntimeAnimatorController AddTransition(string from, string parameter, string to)
        {
            this.transitions.Add(new[] { from, parameter, to });
            return this;
        }
    }

    /// <summary>The state an animator is in.</summary>
    public struct AnimatorStateInfo
    {
        internal string name;
        public bool IsName(string name) { return this.name == name; }
    }

    /// <summary>A transition in progress; transitions here are instant, so there is none.</summary>
    public struct AnimatorTransitionInfo
    {
        public bool IsName(string name) { return false; }
    }

    /// <summary>Keeps parameters and plays its controller's states by deltaTime times speed.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1;
        private readonly HashSet<string> triggers = new HashSet<string>();
        private readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        private string state;
        private float stateTime;

        public void SetTrigger(string name) { this.triggers.Add(name); }
        public void ResetTrigger(string name) { this.triggers.Remove(name); }
        /// <summary>For a trigger, whether it is set and not yet used.</summary>
        public bool GetBool(string name) { return this.triggers.Contains(name); }
        public void SetInteger(string name, int value) { this.integers[name] = value; }
        public int GetInteger(string name) { int v; return this.integers.TryGetValue(name, out v) ? v : 0; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { name = this.runtimeAnimatorController == null ? null : this.state ?? this.runtimeAnimatorController.entry };
        }

        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return new AnimatorTransitionInfo(); }

        internal void Advance(float deltaTime)
        {
            var controller = this.runtimeAnimatorController;
            float step = deltaTime * this.speed;
            if (!this.enabled || controller == null || !(step > 0)) return;
            if (this.state == null) this.state = controller.entry;
            foreach (var t in controller.transitions.Where(delegate (string[] transition) { return transition[0] == this.state && transition[2] != this.state; }))
            {
                if (this.triggers.Remove(t[1]) || this.GetInteger(t[1]) > 0)
                {
                    this.Enter(t[2]);
                    break;
                }
            }
            var current = controller.states[this.state];
            float from = this.stateTime;
            this.stateTime += step;
            foreach (var e in current.events)
                if (e.Key > from && e.Key <= this.stateTime)
                    foreach (var mb in this.GetComponents<MonoBehaviour>()) EngineHost.Send(mb, e.Value);
            if (current.length > 0 && this.stateTime >= current.length)
            {
                if (current.next != null) this.Enter(current.next);
                else this.stateTime %= current.length;
            }
        }

        /// <summary>Back to the entry state with its parameters cleared, as the engine does when the object is deactivated.</summary>
        internal void Rewind()
        {
            this.state = null;
            this.stateTime = 0;
            this.triggers.Clear();
            this.integers.Clear();
        }

        private void Enter(string name)
        {
            this.state = name;
            this.stateTime = 0;
        }
    }
}
