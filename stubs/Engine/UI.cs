// Stand-in for Unity's UI (UnityEngine.UI), events (UnityEngine.Events), pointer events (UnityEngine.EventSystems)
// and the AI namespace. The UI keeps its values; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
        internal UnityEvent copy() => new UnityEvent { listeners = new List<UnityAction>(listeners) };
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
        public bool interactable = true;
    }

    public class InputField : Behaviour
    {
        public string text = "";
        public bool interactable = true;
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public Vector2 position;
        public InputButton button;
        public GameObject pointerClick;
    }

    // Like Unity's EventTrigger: what the inspector wired to an object's pointer events.
    public class EventTrigger : MonoBehaviour
    {
        public Action<BaseEventData> pointerDown, drag, pointerUp, pointerClick;
    }
}

namespace UnityEngine.AI
{
    class NavMesh { }
}
