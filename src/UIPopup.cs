/*
 * Shows and hides a popup, optionally pausing the app while it is open. Open activates the object,
 * starts the fade and window enter transitions and an optional effect, and makes this object's
 * Button interactable only after 0.2 s of real time. Close undoes this and then either plays the
 * exit transitions or deactivates the object. Both methods are guarded by isOpen, so repeated
 * calls do nothing, and disabling the object closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIPopup : MonoBehaviour 
{
    public BhvInOutScale popupWindow;

    public SmartLocalization.Editor.LocalizedText m_Title;
    public bool pauseTime = true;
    public PlayFx m_PlayFxOpen;
    public UnityEngine.Events.UnityEvent OnOpen;
    public UnityEngine.Events.UnityEvent OnClose;

    public bool isOpen { get; private set; }

    private Coroutine _activateDefaultBackButtonRoutine;

    protected UIPopup()
    {
        isOpen = false;
    }

    void OnEnable()
    {
        Button button = GetComponent<Button>();
        // The Button stays non-interactable from enable until the delayed coroutine turns it on.
        if (button )
            button.interactable = false;
    }

    void OnDisable()
    {
        Close();
    }

    IEnumerator ActivateDefaultBackButton()
    {
        // WaitForSecondsRealtime ignores Time.timeScale, so the delay still passes if the pause
        // changes it.
        yield return new WaitForSecondsRealtime(0.2f);

        Button button = GetComponent<Button>();
        if (button)
            button.interactable = true;
    }

	public void Open()
    {
        if (isOpen == false)
        {
            isOpen = true;

            gameObject.SetActive(true);
            // Close calls UnPause under the same pauseTime and controller checks used here.
            if (pauseTime && AppController.appController != null)
                AppController.appController.DoPause();

            if (GetComponent<BhvInOutAlpha>())
                GetComponent<BhvInOutAlpha>().GoingIn();

            if (popupWindow)
                popupWindow.GoingIn();

            if (m_PlayFxOpen)
                m_PlayFxOpen.Play();

            _activateDefaultBackButtonRoutine = StartCoroutine(ActivateDefaultBackButton());

            OnOpen.Invoke();
        }
    }

    public void Close()
    {
        if (isOpen == true)
        {
            isOpen = false;

            // Stops a pending enable so that a quick close cannot leave the Button interactable.
            if (_activateDefaultBackButtonRoutine != null)
            {
                StopCoroutine(_activateDefaultBackButtonRoutine);
                _activateDefaultBackButtonRoutine = null;
            }

            Button button = GetComponent<Button>();
            if (button)
                button.interactable = false;

            if (pauseTime && AppController.appController != null)
                AppController.appController.UnPause();

            if (m_PlayFxOpen)
                m_PlayFxOpen.Stop();

            // When called from OnDisable, the object is no longer active and enabled, so no
            // transition runs and OnClose is not invoked.
            if (isActiveAndEnabled)
            {
                // If there is a BhvInOutAlpha with inactiveOnOut set, the exit transitions play.
                // Otherwise the object is deactivated at once, which fires OnDisable and a Close
                // call that does nothing because isOpen is already false.
                if (GetComponent<BhvInOutAlpha>() && GetComponent<BhvInOutAlpha>().inactiveOnOut)
                {
                    GetComponent<BhvInOutAlpha>().GoingOut();
                    if (popupWindow)
                        popupWindow.GoingOut();
                }
                else
                    gameObject.SetActive(false);


                OnClose.Invoke();
            }
            
        }
    }
}
