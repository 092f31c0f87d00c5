/*
 * Clears the stored operation to learn, then hands off to a LoadPage component on the same object,
 * if there is one.
 */
using UnityEngine;

public class LoadInversionPage : MonoBehaviour {

	public void ButtonLoadInversionPage()
    {
        AppControllerEduc04.appControllerEduc04.managerSceneEduc04.m_CurOperationDescToLearn = null;
        if (GetComponent<LoadPage>())
            GetComponent<LoadPage>().ButtonLoadPage();
    }
}
