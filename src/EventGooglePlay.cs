/*
 * Button handler that invokes the eventGooglePlay UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventGooglePlay : MonoBehaviour
{
	public UnityEvent eventDefault;
	public UnityEvent eventGooglePlay;

	public void ButtonLaunchEvent ()
	{
		eventGooglePlay.Invoke ();
	}
}
