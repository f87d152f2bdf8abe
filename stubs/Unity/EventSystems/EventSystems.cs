// Stand-in for UnityEngine.EventSystems: event data, the pointer handler interfaces, EventTrigger,
// and ExecuteEvents, which the Player uses to deliver a tap as Unity's event system would (to the
// first object up the hierarchy that handles each event).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public GameObject selectedObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public GameObject pointerEnter { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel }

    public class UIBehaviour : MonoBehaviour { }

    /// <summary>
    /// Only the five pointer interfaces are implemented, so entries for other EventTriggerType
    /// values such as Drag or Submit never run here, while Unity's EventTrigger also handles those
    /// events.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (Entry e in triggers.ToArray())
            {
                if (e.eventID == id) e.callback.Invoke(data);
            }
        }

        public virtual void OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
        public virtual void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
    }

    /// <summary>Host side: delivers pointer events to the first handler up the hierarchy, as Unity's ExecuteEvents.ExecuteHierarchy.</summary>
    public static class ExecuteEvents
    {
        public static GameObject ExecuteHierarchy<T>(GameObject target, BaseEventData data, Action<T, BaseEventData> handler) where T : IEventSystemHandler
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                var handlers = new List<T>();
                foreach (MonoBehaviour mb in t.gameObject.GetComponents<MonoBehaviour>())
                {
                    // Only MonoBehaviour components are checked, while Unity checks every
                    // Component that implements the interface and requires isActiveAndEnabled only
                    // of Behaviours.
                    if (mb is T h && mb.isActiveAndEnabled) handlers.Add(h);
                }
                if (handlers.Count == 0) continue;
                // An exception from a handler propagates to the caller here, while Unity catches
                // it and logs it with Debug.LogException.
                foreach (T h in handlers) handler(h, data);
                return t.gameObject;
            }
            return null;
        }
    }
}
