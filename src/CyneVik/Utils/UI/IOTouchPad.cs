/*
 * Touch pad that reports drag direction. Each OnDrag reduces the pointer's frame delta to a unit
 * vector, or zero, and passes it to UpdateVirtualAxes. Update sends zero on any frame in which
 * dragged was not set, then clears the flag, so a direction lasts only while drag events keep
 * arriving.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CyneVik.Utils.UI
{
    [RequireComponent(typeof(NonDrawingGraphic))]
    public class IOTouchPad : MonoBehaviour, IDragHandler
    {
        public string horizontalAxisName = "Horizontal";
        public string verticalAxisName = "Vertical";
        public bool debug;

        private bool dragged;
        private Vector2 delta;

        private void Awake()
        {
            CreateVirtualAxes();
        }

        private void CreateVirtualAxes()
        {
            UpdateVirtualAxes(Vector2.zero);
        }

        private void Update()
        {
            if (!dragged)
            {
                UpdateVirtualAxes(Vector2.zero);
            }
            // This clears the flag after the check so the next frame must see a new drag to avoid
            // a reset.
            dragged = false;
        }

        public void OnDrag(PointerEventData data)
        {
            dragged = true;
            delta = data.delta;
            // Only the direction is kept: a 30-pixel move and a 3-pixel move both become length 1.
            if (delta.magnitude > 0f)
            {
                delta = delta.normalized;
            }
            else
            {
                delta = Vector2.zero;
            }
            UpdateVirtualAxes(delta);
        }

        private void UpdateVirtualAxes(Vector2 value)
        {
        }

        private void OnGUI()
        {
            if (!debug)
            {
                return;
            }
            GUI.TextField(new Rect(10f, 300f, 200f, 20f), "deltaRaw : " + delta);
            GUI.TextField(new Rect(10f, 320f, 200f, 20f), "dragged : " + dragged.ToString());
        }
    }
}
