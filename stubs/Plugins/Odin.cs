// Stand-in for Odin Inspector (Sirenix.OdinInspector): its inspector attributes are held, and
// SerializedMonoBehaviour is a plain MonoBehaviour (the engine stand-in already copies Dictionary fields).
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute { }

    public class SerializedMonoBehaviour : MonoBehaviour { }
}
