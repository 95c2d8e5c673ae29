// Stand-in for the Unity engine's animation components (Animator, AnimatorStateInfo, RuntimeAnimatorController,
// legacy Animation, AnimationClip): nothing is animated and no animation event fires (the host's `send` delivers them).
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips => new AnimationClip[0];
    }

    public sealed class AnimationClip : Object
    {
        [SerializeField] float m_Length = 1f;
        [SerializeField] bool m_Legacy;
        /// <summary>Settable here (the stand-in has no curves to measure).</summary>
        public float length { get => m_Length; set => m_Length = value; }
        public bool legacy { get => m_Legacy; set => m_Legacy = value; }
        public float frameRate { get; set; } = 60f;
    }

    public struct AnimatorStateInfo
    {
        readonly int m_Name, m_FullPath;
        readonly float m_NormalizedTime, m_Length, m_Speed;
        internal AnimatorStateInfo(int name, int fullPath, float normalizedTime, float length, float speed)
        {
            m_Name = name; m_FullPath = fullPath; m_NormalizedTime = normalizedTime; m_Length = length; m_Speed = speed;
        }
        public int shortNameHash => m_Name;
        public int fullPathHash => m_FullPath;
        public int tagHash => 0;
        public float normalizedTime => m_NormalizedTime;
        public float length => m_Length;
        public float speed => m_Speed;
        public float speedMultiplier => 1f;
        public bool loop => false;
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_Name || h == m_FullPath; }
        public bool IsTag(string tag) => false;
    }

    /// <summary>
    /// Keeps its parameters, the current state of each layer and its speed; no state machine runs, so nothing
    /// consumes a trigger: it stays set until ResetTrigger. The current state's normalizedTime runs on with game time:
    /// normalizedTime grows by elapsed time * speed / stateLength (speed 0 holds it), from where Play put it.
    /// </summary>
    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        [SerializeField] float m_Speed = 1f;
        [SerializeField] bool m_ApplyRootMotion;
        [SerializeField] float m_StateLength = 1f;
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        readonly Dictionary<int, object> values = new Dictionary<int, object>();
        readonly HashSet<int> triggers = new HashSet<int>();
        readonly Dictionary<int, State> layers = new Dictionary<int, State>();
        class State { public int hash; public float time, since; }

        /// <summary>Any stable hash; the names seen are remembered so the parameter view can show them.</summary>
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (var b in Encoding.UTF8.GetBytes(name ?? "")) h = (h ^ b) * 16777619;
            names[(int)h] = name;
            return (int)h;
        }
        static string NameOf(int hash) => names.TryGetValue(hash, out var n) ? n : hash.ToString();

        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }
        public bool applyRootMotion { get => m_ApplyRootMotion; set => m_ApplyRootMotion = value; }
        public float speed { get => m_Speed; set { Checkpoint(); m_Speed = value; } }
        /// <summary>Stand-in only: the length in seconds that every state is taken to have (1 unless the scene sets it).</summary>
        public float stateLength { get => m_StateLength; set { Checkpoint(); m_StateLength = value > 0 ? value : 1f; } }
        public bool hasBoundPlayables => m_Controller != null;

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => triggers.Add(id);
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => triggers.Remove(id);
        public void SetBool(string name, bool value) => values[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => values[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => triggers.Contains(id) || values.TryGetValue(id, out var v) && v is bool b && b;
        public void SetFloat(string name, float value) => values[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => values[id] = value;
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => values.TryGetValue(id, out var v) && v is float f ? f : 0f;
        public void SetInteger(string name, int value) => values[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => values[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => values.TryGetValue(id, out var v) && v is int i ? i : 0;

        /// <summary>Stand-in only: whether a trigger is set (nothing consumes triggers here).</summary>
        public bool IsTriggerSet(string name) => triggers.Contains(StringToHash(name));
        public bool IsTriggerSet(int id) => triggers.Contains(id);
        /// <summary>Stand-in only: the parameters set so far, by name (triggers that are set show as true).</summary>
        public IReadOnlyDictionary<string, object> parameterValues =>
            values.Concat(triggers.Select(t => new KeyValuePair<int, object>(t, true))).GroupBy(kv => kv.Key)
                .ToDictionary(g => NameOf(g.Key), g => g.Last().Value);
        /// <summary>Stand-in only: the name of the base layer's current state ("" before any Play).</summary>
        public string currentStateName => layers.TryGetValue(0, out var s) && s.hash != 0 ? NameOf(s.hash) : "";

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
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
            => Play(stateName, layer, normalizedTimeOffset);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
            => Play(stateHashName, layer, normalizedTimeOffset);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var s = Layer(layerIndex);
            var name = names.TryGetValue(s.hash, out var n) ? n : null;
            int full = name == null ? s.hash : name.Contains('.') ? s.hash : StringToHash("Base Layer." + name);
            int shortHash = name != null && name.Contains('.') ? StringToHash(name.Substring(name.LastIndexOf('.') + 1)) : s.hash;
            return new AnimatorStateInfo(shortHash, full, TimeOf(s), m_StateLength, m_Speed);
        }
        public bool IsInTransition(int layerIndex) => false;

        /// <summary>Moves the states on by deltaTime, as a manual evaluation would.</summary>
        public void Update(float deltaTime)
        {
            Checkpoint();
            foreach (var s in layers.Values) s.time += deltaTime * m_Speed / m_StateLength;
        }
        /// <summary>Back to the controller's defaults: no parameters set, no current state.</summary>
        public void Rebind() { values.Clear(); triggers.Clear(); layers.Clear(); }
    }

    /// <summary>Legacy Animation: holds its clip and whether it was told to play.</summary>
    public sealed class Animation : Behaviour
    {
        [SerializeField] AnimationClip m_Animation;
        [SerializeField] bool m_PlayAutomatically = true;
        string playing;

        public AnimationClip clip { get => m_Animation; set => m_Animation = value; }
        public bool playAutomatically { get => m_PlayAutomatically; set => m_PlayAutomatically = value; }
        public bool isPlaying => playing != null;
        public bool IsPlaying(string name) => playing == name;
        public bool Play() { if (m_Animation == null) return false; playing = m_Animation.name; return true; }
        public bool Play(string animation) { playing = animation; return true; }
        public void Stop() => playing = null;
        public void Stop(string name) { if (playing == name) playing = null; }
    }
}
