// Stand-in for UnityEngine.EventSystems: the event system, pointer data, the handler interfaces and
// ExecuteEvents. Nothing is raycast: the host clicks or drags a named object (EventSystem.Click/Drag).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;
        [NonSerialized] GameObject m_CurrentSelected;
        [NonSerialized] bool m_SelectionGuard;
        [NonSerialized] int pointerFrame = int.MinValue;

        /// <summary>The first active event system; one named "EventSystem" is made when the scene has none.</summary>
        public static EventSystem current
        {
            get
            {
                if (Alive(s_Current) && s_Current.gameObject.activeInHierarchy) return s_Current;
                s_Current = FindObjectOfType<EventSystem>();
                // Unity's getter returns null when there is no event system. This one looks one up
                // and otherwise creates a new object named EventSystem carrying one.
                if (s_Current == null) s_Current = new GameObject("EventSystem").AddComponent<EventSystem>();
                return s_Current;
            }
        }

        public bool alreadySelecting => m_SelectionGuard;

        protected override void OnEnable() { if (!Alive(s_Current) || !s_Current.gameObject.activeInHierarchy) s_Current = this; }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard) { Debug.LogError("Attempting to select " + selected + "while already selecting an object."); return; }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected) return;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler);
            }
            finally { m_SelectionGuard = false; }
        }

        /// <summary>True from the host's click or drag until the end of the next frame (Time.frameCount at most one past it).</summary>
        public bool IsPointerOverGameObject() => Time.frameCount <= pointerFrame + 1 && Time.frameCount >= pointerFrame;

        // ---- the host's part ----
        static bool Usable(GameObject g) => Alive(g) && g.activeInHierarchy;

        PointerEventData Press(GameObject target)
        {
            pointerFrame = Time.frameCount;
            Input.mousePosition = target.transform.position;
            var data = new PointerEventData(this)
            {
                position = Input.mousePosition, pressPosition = Input.mousePosition, button = PointerEventData.InputButton.Left,
                eligibleForClick = true, pointerCurrentRaycast = new RaycastResult { gameObject = target },
            };
            if (ExecuteEvents.GetEventHandler<ISelectHandler>(target) != m_CurrentSelected) SetSelectedGameObject(null, data);
            var press = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler)
                ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            data.pointerPress = press;
            return data;
        }

        void Release(PointerEventData data, GameObject over)
        {
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            var click = over == null ? null : ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (data.pointerPress != null && data.pointerPress == click && data.eligibleForClick)
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            data.eligibleForClick = false;
            data.pointerPress = null;
        }

        /// <summary>The host's click: pointer down, up and click on the target (each to the nearest object in its parents that
        /// handles it), the pointer counting as over UI. Selectables ignore it themselves when not interactable.</summary>
        public static void Click(GameObject target)
        {
            if (!Usable(target)) return;
            var es = current;
            es.Release(es.Press(target), target);
        }

        /// <summary>The host's drag from one object onto another: down on from, begin drag (raycast on from), drag (raycast on to,
        /// the pointer moved there), held for the seconds' frames, then up, drop on to, end drag; as Unity orders them on release.</summary>
        public static void Drag(GameObject from, GameObject to, float seconds = 0)
        {
            if (!Usable(from)) return;
            if (!Usable(to)) to = null;
            var es = current;
            var data = es.Press(from);
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(from);
            if (data.pointerDrag != null)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                data.dragging = true;
                if (data.pointerPress != data.pointerDrag)
                {
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                }
                data.pointerCurrentRaycast = new RaycastResult { gameObject = to };
                data.delta = to == null ? Vector2.zero : (Vector2)(to.transform.position - from.transform.position);
                Input.mousePosition = data.position += data.delta;
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            }
            if (seconds > 0) Engine.Run(seconds);
            var drag = data.pointerDrag;
            es.Release(data, to);
            if (drag != null && data.dragging)
            {
                if (to != null) ExecuteEvents.ExecuteHierarchy(to, data, ExecuteEvents.dropHandler);
                ExecuteEvents.Execute(drag, data, ExecuteEvents.endDragHandler);
            }
            data.dragging = false;
            data.pointerDrag = null;
        }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped here. Unity's BaseEventData keeps it and offers
        /// currentInputModule, selectedObject and a used flag with Use.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// Only Left exists here; Unity's InputButton also has Right and Middle.
        /// </summary>
        public enum InputButton { Left = 0 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public bool eligibleForClick { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static T ValidateEventData<T>(BaseEventData data) where T : class
            => data as T ?? throw new ArgumentException($"Invalid type: {data?.GetType()} passed to event expecting {typeof(T)}");

        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get; } = (h, d) => h.OnInitializePotentialDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IDropHandler> dropHandler { get; } = (h, d) => h.OnDrop(ValidateEventData<PointerEventData>(d));
        public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
        public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);

        static bool ShouldSend(Component c) => Object.Alive(c) && (!(c is Behaviour b) || b.isActiveAndEnabled);

        static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
        {
            var list = new List<T>();
            if (!Object.Alive(target) || !target.activeInHierarchy) return list;
            foreach (var c in target.components.ToArray()) if (c is T h && ShouldSend(c)) list.Add(h);
            return list;
        }

        /// <summary>Calls the handler on each enabled component of the target that implements T; an exception is logged.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = Handlers<T>(target);
            foreach (var h in handlers)
            {
                try { functor(h, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (var t = Object.Alive(root) ? root.transform : null; t != null; t = t.parent)
                if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
            return null;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler => Handlers<T>(go).Count > 0;

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = Object.Alive(root) ? root.transform : null; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }
    }
}
