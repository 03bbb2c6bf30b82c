/*
 * Sets an Animator's "status" integer once per new value, and saves the previous value into the
 * action.
 */
using UnityEngine;
public class EventTrigger : MonoBehaviour
{
    public Animator ani;  
    bool isPlayed;

    int _lastIdx = -99999;

    public void trigger(ActionData action, int status)
    {
        if (isPlayed)
            return;
        // A repeated status locks out all further triggers permanently.
        if(_lastIdx==status)
        {
            isPlayed = true;
            return;
        }
        _lastIdx = status;
        action.lastTriggerParam = ani.GetInteger("status");
        ani.SetInteger("status", status);
    }
}
