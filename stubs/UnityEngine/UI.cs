// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events):
// texts, images and toggles that hold what the scripts set, events with listeners, and an event
// system whose triggers the start program presses by the object's name. Not the engine's UI.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
    }

    /// <summary>The scene's event system: the pointer is over the UI only while a UI object is pressed.</summary>
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        void OnEnable() => current = this;
        public bool IsPointerOverGameObject() => Input.overUI;
        public bool IsPointerOverGameObject(int pointerId) => Input.overUI;
    }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : Events.UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        internal void Fire(EventTriggerType type)
        {
            var data = new PointerEventData { position = Input.mousePosition };
            foreach (var e in triggers.Where(t => t.eventID == type).ToArray()) e.callback.Invoke(data);
        }
    }
}

namespace UnityEngine
{
    public static partial class Player
    {
        /// <summary>The finger goes down at a screen point (pixels, origin bottom left); one frame passes.</summary>
        public static void TouchDown(Vector2 at) { Input.Press(at); PlayerLoop.Frame(); }
        public static void TouchMove(Vector2 at) { Input.MoveTo(at); PlayerLoop.Frame(); }
        public static void TouchUp() { Input.Release(); PlayerLoop.Frame(); }
        public static void Key(KeyCode key) { Input.Key(key); PlayerLoop.Frame(); }

        /// <summary>Presses and releases a UI object, one frame each, the finger staying where it is.</summary>
        public static void Click(EventTrigger trigger)
        {
            Input.overUI = true;
            Input.Press(Input.mousePosition);
            trigger.Fire(EventTriggerType.PointerDown);
            PlayerLoop.Frame();
            Input.Release();
            trigger.Fire(EventTriggerType.PointerUp);
            trigger.Fire(EventTriggerType.PointerClick);
            PlayerLoop.Frame();
            Input.overUI = false;
        }
    }
}
