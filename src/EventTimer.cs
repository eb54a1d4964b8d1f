/*
 * Accumulates time in t and invokes the event on every LateUpdate once t passes timer, until
 * resetTimer sets t back to zero; the other methods are targets the event can call.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventTimer : MonoBehaviour
{
    public float timer;
    public UnityEvent _event;

    float t;
    void LateUpdate()
    {
        t += Time.deltaTime;
        if (timer<t)
        {
            _event.Invoke();
        }
    }


    public void resetTimer()
    {
        t = 0;
    }

    public void destroyGameObject(GameObject go)
    {
        Destroy(go);
    }

    public void resetLine(LineRenderer line)
    {
        line.SetPosition(1, Vector3.zero);
    }

    public void selfDestroy(float time)
    {
        Destroy(gameObject, time);
    }
}
