/*
 * Button that also raises a press-down event. Listeners added through AddOnClicDownEvent fire on
 * pointer down, after the base handling and only while interactable, ahead of the usual click on
 * release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;



public class UIButtonBase : Button
{
    private ButtonClickedEvent onClicDown = new ButtonClickedEvent(); 

    public void AddOnClicDownEvent(UnityEngine.Events.UnityAction call)
    {
        if (onClicDown != null)
        {
            onClicDown.AddListener(call);
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);

        if (IsInteractable())
        {
            if (onClicDown != null) onClicDown.Invoke();
        } 
    }

}
