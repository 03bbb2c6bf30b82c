// Stand-in for the Unity engine: Animator with parameters and states but no clips (animation events come from the host).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        string state = "";
        float elapsed;      // seconds in the state before `since`
        double since;       // scaled time the animator last started running
        bool running;

        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
        public bool IsInTransition(int layer) => false;
        public void Play(string stateName) { state = stateName; elapsed = 0; since = Time.timeD; }
        // A state without a clip lasts one second, as an empty state does in Unity.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
            => new AnimatorStateInfo(state, elapsed + (running ? (float)(Time.timeD - since) : 0));
        internal override void Toggled(bool on)
        {
            if (on) since = Time.timeD; else elapsed += (float)(Time.timeD - since);
            running = on;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string name;
        public float normalizedTime { get; }
        internal AnimatorStateInfo(string name, float t) { this.name = name; normalizedTime = t; }
        public bool IsName(string n) => name == n;
    }
}
