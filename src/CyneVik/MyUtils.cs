using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CyneVik
{
    public static class MyUtils
    {
        /// <summary>
        /// True when this frame's press (mouse button 0, which touches also drive) is over UI,
        /// so world actions don't fire through a button.
        /// </summary>
        public static bool IsClickDownUI()
        {
            return Input.GetMouseButtonDown(0) && IsPointerOverUI();
        }

        /// <summary>
        /// The same for this frame's release.
        /// </summary>
        public static bool IsClickUpUI()
        {
            return Input.GetMouseButtonUp(0) && IsPointerOverUI();
        }

        public static bool InArray<T>(this T[] array, T value)
        {
            return Array.IndexOf(array, value) >= 0;
        }

        private static bool IsPointerOverUI()
        {
            EventSystem eventSystem = EventSystem.current;
            return eventSystem != null && eventSystem.IsPointerOverGameObject();
        }
    }
}
