// Stand-in for the Unity engine's UI (UnityEngine.Events, .UI, .EventSystems): events, Text, Slider, Image, Button, EventSystem. Not the real engine.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (var call in calls.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text; }

    public class Slider : Behaviour { public float value; }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public void SetNativeSize() { } // the stand-in RectTransform keeps no size to set
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }

    public class PointerEventData
    {
        public GameObject pointerEnter;
        public PointerEventData() { }
    }

    public class EventSystem : Behaviour
    {
        // The first active and enabled one, found as Camera.main is.
        public static EventSystem current => Host.live.OfType<EventSystem>().FirstOrDefault(e => e.isActiveAndEnabled);

        // Clicks reach the UI as UI clicks from the host, never through the pointer.
        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}
