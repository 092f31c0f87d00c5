/*
 * Fires onEnter when the position of any listed transform enters the collider's bounds and onExit
 * when none remain, checking every frame instead of using physics trigger callbacks. Transforms
 * whose own GameObject is inactive are skipped.
 */
using UnityEngine;
using UnityEngine.Events;

public class BhvTriggerEvent : MonoBehaviour
{
	public Transform[] arrayObjectToCheck;

	public Collider	trigger;
	
	public UnityEvent onEnter;

	public UnityEvent onExit;
	
	public bool bInTrigger = false;
	
	// Use this for initialization
	private void Awake()
	{
		// Falls back to a collider on this object when none is assigned.
		if(trigger == null) trigger = GetComponent<Collider>();
	}
	
	// Update is called once per frame
	void Update()
	{
		bool bObjectInTrigger = false;
			
		if(trigger != null && trigger.isTrigger)
		{
			for (int i = 0; i < arrayObjectToCheck.Length; i++)
			{
				if (arrayObjectToCheck[i] && arrayObjectToCheck[i].gameObject.activeSelf)
				{
					// bounds is the world axis-aligned box around the collider, so with a rotated
					// or non-box collider a position can count as inside while lying outside the
					// collider's actual shape.
					if (trigger.bounds.Contains(arrayObjectToCheck[i].position))
					{
						bObjectInTrigger = true;
					}
				}
			}
		}
		
		// Events fire only on a change: with two objects inside, one leaving fires nothing; a
		// missing or non-trigger collider counts as empty and fires onExit if something was inside
		// before.
		if (!bInTrigger && bObjectInTrigger)
		{
			bInTrigger = true;
			onEnter.Invoke();
		}
		else if (bInTrigger && !bObjectInTrigger)
		{
			bInTrigger = false;
			onExit.Invoke();
		}
	}
}
