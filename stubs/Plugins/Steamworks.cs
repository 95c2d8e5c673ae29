// Stand-in for Steamworks.NET (namespace Steamworks) and its SteamManager sample script: there is no
// Steam client here, so SteamManager.Initialized is false and no callback is ever dispatched.
using UnityEngine;

namespace Steamworks
{
    public struct GameOverlayActivated_t { public byte m_bActive; }

    public class Callback<T> where T : struct
    {
        public delegate void DispatchDelegate(T param);
        readonly DispatchDelegate func;
        Callback(DispatchDelegate func) { this.func = func; }
        public static Callback<T> Create(DispatchDelegate func) => new Callback<T>(func);
    }
}

public class SteamManager : MonoBehaviour
{
    public static bool Initialized => false;
}
