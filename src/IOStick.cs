/*
 * A floating on-screen joystick. Pressing shows the base and knob at the touch point. Dragging
 * moves the knob up to maxMagnitude pixels away and writes a distance-scaled direction to the
 * horizontal and vertical axes through InputManager, and releasing hides both. StickSizeInit, run
 * from Start, resizes both images so the base has a fixed physical width on screen.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


[RequireComponent(typeof(NonDrawingGraphic))]
public class IOStick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    bool dragged;

    public bool init;
    float maxMagnitude;

    public float minSens = 0.1f;

    bool pressed;
    float pressTime;
    public bool sendPressTime;

    [Header("Sticks size in mm")]
    public float stickBaseRealSize = 35;


    public string horizontalAxisName = "Horizontal", 
        pressTimeAxisName = "PressTime", 
        swipeButtonName = "SwipeStick", 
        tapButtonName = "PressStick", 
        verticalAxisName = "Vertical";

    public Transform stickBaseTransform;

    Vector3 stickPos;

    public Transform stickTransform;


    public void OnBeginDrag(PointerEventData eventData)
    {
        dragged = true;
    }

    public void OnDrag(PointerEventData data)
    {
        Vector2 offset = data.position - data.pressPosition;

        if (offset.magnitude > maxMagnitude) offset = Vector2.ClampMagnitude(offset, maxMagnitude);
        // t runs from 0 at the press point to 1 at the clamp radius, so each axis stays within
        // -1..1.
        float t = offset.magnitude / maxMagnitude;
        stickTransform.position = data.pressPosition + offset;
        if (offset.magnitude > 0f)
            UpdateVirtualAxes(offset.normalized * t);
        else
            UpdateVirtualAxes(Vector2.zero);
    }

    public void OnEndDrag(PointerEventData data)
    {
        UpdateVirtualAxes(Vector2.zero);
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

    public void OnPointerUp(PointerEventData data)
    {
        pressed = false;
        stickTransform.gameObject.SetActive(false);
        stickBaseTransform.gameObject.SetActive(false);

        dragged = false;
    }


    void Start()
    {
        StickSizeInit();
    }


    public void StickSizeInit()
    {
        // At 13 mm or less the images are disabled, but the stick still reports input.
        ChangeVisiability(stickBaseRealSize > 13);

        // Converts the base's on-screen width from pixels to millimetres: 200 px at scale 1 on a
        // 400 dpi screen is 200 × 25.4 / 400 = 12.7 mm, so a 35 mm target gives a ratio of about
        // 2.76.
        var baseSize = stickBaseTransform.GetComponent<RectTransform>().sizeDelta.x * stickBaseTransform.lossyScale.x;
        baseSize = baseSize * 25.4f / Screen.dpi;
        var ratio = stickBaseRealSize / baseSize;
        stickBaseTransform.GetComponent<RectTransform>().sizeDelta =
            stickBaseTransform.GetComponent<RectTransform>().sizeDelta * ratio;
        stickTransform.GetComponent<RectTransform>().sizeDelta =
            stickTransform.GetComponent<RectTransform>().sizeDelta * ratio;

        // After resizing, the knob may travel a third of the base's on-screen width; in the
        // example above that is about 551 / 3 ≈ 184 px.
        maxMagnitude = stickBaseTransform.GetComponent<RectTransform>().sizeDelta.x * stickBaseTransform.lossyScale.x / 3;
    }


    void ChangeVisiability(bool value)
    {
        stickTransform.GetComponent<Image>().enabled = value;
        stickBaseTransform.GetComponent<Image>().enabled = value;
    }


    void OnEnable()
    {
        // Starts at rest whenever the component is re-enabled.
        UpdateVirtualAxes(Vector2.zero);
    }

    private void CreateVirtualAxes()
    {
        UpdateVirtualAxes(Vector2.zero);
    }

    private void UpdateVirtualAxes(Vector2 value)
    {
        ApplySens(ref value);
        InputManager.SetAxis(horizontalAxisName, value.x);
        InputManager.SetAxis(verticalAxisName, value.y);
    }

    private void ApplySens(ref Vector2 value)
    {
        // Dead zone: with minSens 0.1, a knob pushed 5% of the way out reports zero.
        if (value.magnitude < minSens) value = Vector2.zero;
    }

    public void ClearAxis()
    {
        pressed = false;
        stickTransform.gameObject.SetActive(false);
        stickBaseTransform.gameObject.SetActive(false);

    }
}
