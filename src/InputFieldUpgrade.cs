/*
 * Extends InputField so that selecting it also raises onSelected, after the base selection
 * handling.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;


public class InputFieldUpgrade : InputField 
{

    public UnityEvent onSelected;

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        onSelected.Invoke();
    }

   
}
