/*
 * On-screen touch stick. On pointer down it shows the knob and base at the touch point. While
 * dragging, it moves the knob toward the pointer, limited to a radius of a quarter of the base's
 * scaled width, and on pointer up it hides both. Each drag offset becomes a unit direction times
 * analogSens and goes to UpdateVirtualAxes, which zeroes vectors shorter than minSens. While the
 * hold flag is set, drags move only the knob and not the axes; HoldStick sets the flag and
 * ReleaseStick, invoked after holdTime, clears it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CyneVik.Utils.UI
{
    [RequireComponent(typeof(NonDrawingGraphic))]
    public class IOStick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public Transform stickTransform;
        public Transform stickBaseTransform;

        [Header("Sticks size in mm")]
        public float stickBaseRealSize = 35f;
        public float holdTime = 0.2f;
        public string horizontalAxisName = "Horizontal";
        public string verticalAxisName = "Vertical";
        public string pressTimeAxisName = "PressTime";
        public string tapButtonName = "PressStick";
        public string swipeButtonName = "SwipeStick";
        public float minSens = 0.1f;

        public bool holdAfterSwipe;
        public bool sendPressTime;
        public bool debug;
        public bool isAnalog;

        private float pressTime;
        private bool pressed;
        private Vector3 stickPos;
        private bool hold;
        private bool dragged;
        private Vector2 deltaRaw2;
        private float maxMagnitude;
        private float analogSens;

        private void Awake()
        {
            CreateVirtualAxes();
            // Awake runs once per instance, so both graphics are enlarged by half exactly once,
            // and later radius calculations see the enlarged base size.
            stickBaseTransform.GetComponent<RectTransform>().sizeDelta *= 1.5f;
            stickTransform.GetComponent<RectTransform>().sizeDelta *= 1.5f;
        }

        private void OnEnable()
        {
            // A re-enabled stick starts with zero axes, hidden graphics, and pressed and hold
            // cleared.
            UpdateVirtualAxes(Vector2.zero);
            ClearAxis();
        }

        private void CreateVirtualAxes()
        {
            hold = false;
            UpdateVirtualAxes(Vector2.zero);
        }

        private void UpdateVirtualAxes(Vector2 value)
        {
            ApplySens(ref value);
        }

        private void ApplySens(ref Vector2 value)
        {
            // Dead zone: with minSens 0.1, a value of (0.05, 0.05) has magnitude about 0.07 and
            // becomes zero.
            if (value.magnitude < minSens)
            {
                value = Vector2.zero;
            }
        }

        public void ClearAxis()
        {
            pressed = false;
            stickTransform.gameObject.SetActive(false);
            stickBaseTransform.gameObject.SetActive(false);
            hold = false;
        }

        public void OnPointerDown(PointerEventData data)
        {
            pressed = true;
            stickBaseTransform.gameObject.SetActive(true);
            stickTransform.gameObject.SetActive(true);
            stickTransform.position = data.position;
            stickBaseTransform.position = data.position;
            pressTime = Time.time;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            dragged = true;
        }

        private void OnGUI()
        {
            if (!debug)
            {
                return;
            }
            GUI.TextField(new Rect(10f, 200f, 200f, 20f), "deltaRaw : " + deltaRaw2);
            GUI.TextField(new Rect(10f, 220f, 200f, 20f), "maxMagnitude : " + maxMagnitude);
            GUI.TextField(new Rect(10f, 240f, 200f, 20f), "analogSens: " + analogSens);
        }

        public void OnDrag(PointerEventData data)
        {
            Vector2 offset = data.position - data.pressPosition;
            // The clamp radius is recomputed on every drag from the base's width and world scale:
            // width 100 at lossyScale 2 gives 200 / 4 = 50 pixels.
            maxMagnitude = stickBaseTransform.GetComponent<RectTransform>().sizeDelta.x * stickBaseTransform.lossyScale.x / 4f;
            if (offset.magnitude > maxMagnitude)
            {
                offset = Vector2.ClampMagnitude(offset, maxMagnitude);
            }
            if (debug)
            {
                deltaRaw2 = offset;
            }
            if (isAnalog)
            {
                // The analog strength is the share of the radius used, so an offset of 25 with a
                // radius of 50 gives 0.5. Digital mode always sends full strength.
                analogSens = offset.magnitude / maxMagnitude;
            }
            else
            {
                analogSens = 1f;
            }
            // The base stays where OnPointerDown placed it, and only the knob follows the clamped
            // offset.
            stickTransform.position = data.pressPosition + offset;
            // During a hold the knob still tracks the pointer, but the axes keep their value until
            // ReleaseStick resets them.
            if (hold)
            {
                return;
            }
            if (offset.magnitude > 0f)
            {
                UpdateVirtualAxes(offset.normalized * analogSens);
                return;
            }
            UpdateVirtualAxes(Vector2.zero);
        }

        public void OnEndDrag(PointerEventData data)
        {
            dragged = false;
            // When holding, the reset is left to ReleaseStick so the held value survives the end
            // of the drag.
            if (hold)
            {
                return;
            }
            UpdateVirtualAxes(Vector2.zero);
        }

        public void OnPointerUp(PointerEventData data)
        {
            // Unlike ClearAxis, this does not clear hold, so a pending release still runs after
            // the finger lifts.
            pressed = false;
            stickTransform.gameObject.SetActive(false);
            stickBaseTransform.gameObject.SetActive(false);
        }

        private void HoldStick()
        {
            if (!holdAfterSwipe)
            {
                return;
            }
            hold = true;
            // Invoke finds the method by its string name, so renaming ReleaseStick would silently
            // stop the release.
            Invoke("ReleaseStick", holdTime);
        }

        private void ReleaseStick()
        {
            hold = false;
            UpdateVirtualAxes(Vector2.zero);
        }
    }
}
