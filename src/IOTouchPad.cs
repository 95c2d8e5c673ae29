/*
 * Turns drags on a touch area into per-frame swipe axes. OnDrag stores the latest pointer delta
 * and marks it pending, and Update sends it once through InputManager. On the frames after that it
 * sends zero until another drag event arrives.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class IOTouchPad : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    bool axesUpToDate;

    public bool clamp01;
    Vector2 delta;

    [Header("Axes and But")]
    public string horizontalAxisName = "Horizontal";

    bool isDragged;

    bool isPressed;

    public float minSens = 0.1f;
    public string pressTimeAxisName = "PressTime";
    float pressTime;

    public bool sendPressTime;
    public float sensitivityX = 1f;
    public float sensitivityY = 1f;

   
    public string swipeButtonName = "Swipe", tapButtonName = "Press", verticalAxisName = "Vertical";

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDragged = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        delta = eventData.delta;
        axesUpToDate = false;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        UpdateVirtualAxes(Vector2.zero);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isPressed = true;
        pressTime = Time.time;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPressed = false;

        isDragged = false;
    }


    private void Update()
    {
        if (!axesUpToDate)
            UpdateVirtualAxes(delta);
        else
            UpdateVirtualAxes(Vector2.zero);
        axesUpToDate = true;
    }


    private void CreateVirtualAxes()
    {
        UpdateVirtualAxes(Vector2.zero);
    }

    private void UpdateVirtualAxes(Vector2 value)
    {
        ApplySens(ref value);
        // Clamping runs after sensitivity, so a 19.2-pixel move on a 1920-wide screen with
        // sensitivityX 1 becomes 0.01.
        if (clamp01) ClampValue(ref value);
        InputManager.SetAxis(horizontalAxisName, value.x);
        InputManager.SetAxis(verticalAxisName, value.y);
    }

    private void ApplySens(ref Vector2 value)
    {
        // The dead zone is tested on the raw pixel delta before sensitivity scaling, so with
        // minSens 0.1 only sub-pixel moves are dropped, whatever the sensitivity.
        if (value.magnitude < minSens) value = Vector2.zero;

        value.x *= sensitivityX;
        value.y *= sensitivityY;
    }
    
    /// <summary>
    /// This divides x by the screen width and y by the screen height.
    /// </summary>
    private void ClampValue(ref Vector2 value)
    {
        value = new Vector2(value.x / Screen.width, value.y / Screen.height);
    }

    public void OnUseDrag(BaseEventData bed)
    {
        // Adapter for event triggers that pass BaseEventData; the cast fails unless the data is a
        // PointerEventData.
        OnDrag((PointerEventData) bed);
    }
}
