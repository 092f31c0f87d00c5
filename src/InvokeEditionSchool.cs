/*
 * Holds two edition events; ButtonInvoke fires only invokeNoSchoolEdition.
 */
using UnityEngine;
using UnityEngine.Events;

public class InvokeEditionSchool : MonoBehaviour
{
    public UnityEvent invokeNoSchoolEdition;
    public UnityEvent invokeSchoolEdition;

    public void ButtonInvoke()
    {
        invokeNoSchoolEdition.Invoke();
    }
}
