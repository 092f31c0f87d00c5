/*
 * Inspector-configured UnityEvent that fires when a UI button or other caller invokes InvokeEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class LaunchEvent : MonoBehaviour
{
    public UnityEvent eventToInvoke;

    public void InvokeEvent()
    {
        this.eventToInvoke.Invoke();
    }
}
