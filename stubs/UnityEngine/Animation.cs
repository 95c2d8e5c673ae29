// Stand-in for the Unity engine's animation components (Animator, AnimatorStateInfo, legacy Animation): nothing is
// animated and no animation event fires (the host's `send` delivers them).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly float m_NormalizedTime;
        internal AnimatorStateInfo(float normalizedTime) { m_NormalizedTime = normalizedTime; }
        public float normalizedTime => m_NormalizedTime;
    }

    /// <summary>
    /// Keeps its parameters, the current state of each layer and its speed; no state machine runs, so nothing
    /// consumes a trigger: it stays set. The current state's normalizedTime runs on with game time:
    /// normalizedTime grows by elapsed time * speed / state length (speed 0 holds it), from where Play put it.
    /// </summary>
    public class Animator : Behaviour
    {
        [SerializeField] float m_Speed = 1f;
        [SerializeField] float m_StateLength = 1f;
        readonly Dictionary<int, object> values = new Dictionary<int, object>();
        readonly HashSet<int> triggers = new HashSet<int>();
        readonly Dictionary<int, State> layers = new Dictionary<int, State>();
        class State { public int hash; public float time, since; }

        /// <summary>Any stable hash.</summary>
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (var b in Encoding.UTF8.GetBytes(name ?? "")) h = (h ^ b) * 16777619;
            return (int)h;
        }

        public float speed { get => m_Speed; set { Checkpoint(); m_Speed = value; } }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => triggers.Add(id);
        public void SetBool(string name, bool value) => values[StringToHash(name)] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => triggers.Contains(id) || values.TryGetValue(id, out var v) && v is bool b && b;

        State Layer(int layer)
        {
            if (layer < 0) layer = 0;
            if (!layers.TryGetValue(layer, out var s)) layers[layer] = s = new State { since = Time.time };
            return s;
        }
        float TimeOf(State s) => s.time + (Time.time - s.since) * m_Speed / m_StateLength;
        void Checkpoint()
        {
            foreach (var s in layers.Values) { s.time = TimeOf(s); s.since = Time.time; }
        }

        /// <summary>normalizedTime -Infinity: from the start unless the state is already current, then it goes on.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
            => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            var s = Layer(layer);
            if (float.IsNegativeInfinity(normalizedTime) && s.hash == stateNameHash) return;
            s.hash = stateNameHash;
            s.time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            s.since = Time.time;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(TimeOf(Layer(layerIndex)));
    }

    public sealed class Animation : Behaviour { }
}
