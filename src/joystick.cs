/*
 * Floating on-screen movement stick driven by pointer events. onDown moves the stick to the touch
 * point, onDrag turns the offset from there into a clamped input vector and moves the knob (child
 * 0), and onUp returns everything to rest. input holds the result and is zero at rest.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class joystick : MonoBehaviour
{
    public GameObject joystickObj;
    public float senstivity = 100;
    public Vector2 input;
    private bool dragging;
    private Vector2 defaultJoystickPos;
    private Vector2 startPos;

    private void Start()
    {
        // Remembers the rest position so onUp can put the stick back.
        defaultJoystickPos = joystickObj.GetComponent<RectTransform>().position;
    }
    public void onDown(BaseEventData e)
    {
        dragging = true;
        PointerEventData p = e as PointerEventData;
        startPos = p.position;
        joystickObj.transform.position = p.position;
        RectTransform joystickRight = joystickObj.transform.GetChild(0).GetComponent<RectTransform>();
        input = Vector2.zero;
        joystickRight.localPosition = Vector2.zero;
    }
    public void onDrag(BaseEventData e)
    {
        PointerEventData p = e as PointerEventData;
        // Drag events count only after onDown has set dragging.
        if (dragging)
        {
            // Example: with sensitivity 100, a 50 px drag to the right gives (0.5, 0).
            Vector2 offset = new Vector2((p.position.x - startPos.x) / (senstivity), (p.position.y - startPos.y) / (senstivity));
            // Clamping to unit length keeps input inside a circle, so a 300 px drag becomes length
            // 1.
            input = offset.magnitude > 1 ? offset.normalized : offset;
            // The knob offset is input times half the stick's size, so full input puts the knob at
            // the edge.
            joystickObj.transform.GetChild(0).GetComponent<RectTransform>().localPosition = input * joystickObj.GetComponent<RectTransform>().sizeDelta / 2;
        }
    }
    public void onUp(BaseEventData e)
    {
        dragging = false;
        input = Vector2.zero;
        joystickObj.GetComponent<RectTransform>().position = defaultJoystickPos;
        joystickObj.transform.GetChild(0).GetComponent<RectTransform>().localPosition = Vector2.zero;

    }


}
