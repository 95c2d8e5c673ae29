// Stand-in for FMOD Studio and its Unity integration (FMOD, FMOD.Studio, FMODUnity): no sound is played;
// an event instance and a bus keep what they were told, so the game can ask them back.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE = 30 }
    public struct VECTOR { public float x, y, z; }
    public struct ATTRIBUTES_3D { public VECTOR position, velocity, forward, up; }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT }
    public enum PLAYBACK_STATE { PLAYING, STOPPED }

    /// <summary>A handle on a shared state, as FMOD's is: copies of one instance see the same state. A default (never created) handle is invalid.</summary>
    public struct EventInstance
    {
        internal class State
        {
            public string path;
            public PLAYBACK_STATE playback = PLAYBACK_STATE.STOPPED;
            public bool paused;
            public ATTRIBUTES_3D attributes;
            public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        }
        internal State state;

        public RESULT start() { if (state == null) return RESULT.ERR_INVALID_HANDLE; state.playback = PLAYBACK_STATE.PLAYING; return RESULT.OK; }
        public RESULT stop(STOP_MODE mode) { if (state == null) return RESULT.ERR_INVALID_HANDLE; state.playback = PLAYBACK_STATE.STOPPED; return RESULT.OK; }
        public RESULT release() { if (state == null) return RESULT.ERR_INVALID_HANDLE; return RESULT.OK; }
        public RESULT getPlaybackState(out PLAYBACK_STATE playback)
        {
            playback = state?.playback ?? PLAYBACK_STATE.STOPPED;
            return state == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }
        public RESULT setPaused(bool paused) { if (state == null) return RESULT.ERR_INVALID_HANDLE; state.paused = paused; return RESULT.OK; }
        public RESULT setParameterValue(string name, float value) { if (state == null) return RESULT.ERR_INVALID_HANDLE; state.parameters[name] = value; return RESULT.OK; }
        public RESULT set3DAttributes(ATTRIBUTES_3D attributes) { if (state == null) return RESULT.ERR_INVALID_HANDLE; state.attributes = attributes; return RESULT.OK; }
    }

    public struct Bus
    {
        internal class State { public float volume = 1f; }
        internal State state;
        public RESULT setVolume(float volume) { if (state == null) return RESULT.ERR_INVALID_HANDLE; state.volume = volume; return RESULT.OK; }
    }
}

namespace FMODUnity
{
    using FMOD;
    using FMOD.Studio;

    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : PropertyAttribute { }

    /// <summary>Any event path makes an instance (there are no banks to check it against).</summary>
    public static class RuntimeManager
    {
        static readonly Dictionary<string, Bus.State> buses = new Dictionary<string, Bus.State>();

        public static EventInstance CreateInstance(string path) => new EventInstance { state = new EventInstance.State { path = path } };
        public static void PlayOneShot(string path, Vector3 position = default) { }
        public static Bus GetBus(string path)
        {
            if (!buses.TryGetValue(path, out var s)) buses[path] = s = new Bus.State();
            return new Bus { state = s };
        }
    }

    public static class RuntimeUtils
    {
        public static VECTOR ToFMODVector(this Vector3 v) => new VECTOR { x = v.x, y = v.y, z = v.z };
        public static ATTRIBUTES_3D To3DAttributes(this GameObject go, Rigidbody rigidbody = null)
        {
            var t = go.transform;
            var a = new ATTRIBUTES_3D { position = t.position.ToFMODVector(), forward = t.forward.ToFMODVector(), up = t.up.ToFMODVector() };
            if (rigidbody != null) a.velocity = rigidbody.velocity.ToFMODVector();
            return a;
        }
    }
}
