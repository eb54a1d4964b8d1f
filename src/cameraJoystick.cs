/*
 * Turns pointer drags on a UI element into orbit input for a Cinemachine FreeLook camera. onDown
 * records the pointer and each onDrag converts the movement since the previous event into axis
 * changes, so onDown must run before the first onDrag.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.EventSystems;

public class cameraJoystick : MonoBehaviour
{
    public CinemachineFreeLook cineCam;
    public Vector2 target;
    public float senstivityX = 100;
    public float senstivityY = 100;

    private Vector2 startPos;

    public void onDown(BaseEventData e)
    {
        PointerEventData p = e as PointerEventData;
        startPos = p.position;
    }
    public void onDrag(BaseEventData e)
    {
        PointerEventData p = e as PointerEventData;
        float diffX = p.position.x - startPos.x;
        float diffY = p.position.y - startPos.y;
        // The target is the current axis value plus the pixel delta times sensitivity; lerping by
        // 0.1 moves a tenth of the way, so a 10 px drag at 100 moves X by 100.
        target = new Vector2(cineCam.m_XAxis.Value + (diffX * senstivityX), cineCam.m_YAxis.Value + (diffY * senstivityY));
        cineCam.m_XAxis.Value = Mathf.Lerp(cineCam.m_XAxis.Value, target.x, 0.1f);
        cineCam.m_YAxis.Value = Mathf.Lerp(cineCam.m_YAxis.Value, target.y, 0.1f);
        // Resetting startPos makes each drag event use only its own incremental movement.
        startPos = p.position;
    }

}
