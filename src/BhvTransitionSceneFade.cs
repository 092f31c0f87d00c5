/*
 * Implements the scene transition with two BhvInOut fades, an optional particle effect and an
 * optional screen capture that is shown while the next scene loads. Going out fades bhvFade in and
 * replays bhvFadeBlack from out to in. It may also start a coroutine that grabs the screen once
 * the black fade's duration has passed. The out transition finishes only when that capture is done
 * and the black fade is in. On leaving the out state, a captured image replaces the black overlay
 * until IN_SCENE clears it; going in fades bhvFade out and stops the particles.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BhvTransitionSceneFade : BhvTransitionScene
{
    public BhvInOut bhvFade;

    public BhvInOut bhvFadeBlack;

    public ParticleSystem vfxFade;

    public Image m_ImageScreenTransition;

    /// <summary>
    /// Null while a capture is pending or when none was taken; CaptureScreen sets it, and entering
    /// IN_SCENE clears it.
    /// </summary>
    private Texture2D _captureScreen;
    /// <summary>
    /// Non-null only when this out transition started a capture; reset each time the out state is
    /// entered.
    /// </summary>
    private Coroutine _coroutineCaptureScreen;


    private BhvTransitionSceneFade() : base()
    {
    }

    //--------------------------------------------------

    protected override bool IsTransitionOutSceneFinished()
    {
        // A capture was started but has not produced its texture yet, so the transition keeps
        // waiting.
        if(_coroutineCaptureScreen != null && _captureScreen == null)
        {
            // On capture encore l'écran 
            return false;
        }
        else if(bhvFadeBlack == null || bhvFadeBlack.IsIn())
        {
            // Transition terminée
            return true;
        }

        // Reached while no capture is pending and the black fade is not yet in; the base returns
        // false, so the transition keeps waiting.
        return base.IsTransitionOutSceneFinished();
    }

    //--------------------------------------------------

    protected override bool IsTransitionInSceneFinished()
    {
        // No fade, or a fade that is fully out, ends the in transition; otherwise the result is
        // false.
        if (bhvFade == null || bhvFade.IsOut())
        {
            return true;
        }

        return base.IsTransitionOutSceneFinished();
    }

    //-------------------------------------------------------------------------------

    private bool _CanCaptureScreen()
    {
	    // SystemInfo.systemMemorySize is in megabytes, so devices with less than 480 MB skip the
	    // capture and keep the black overlay.
	    if (SystemInfo.systemMemorySize >= 480)
        {
            return true;
        }

        return false;
    }

    //-------------------------------------------------------------------------------

    private IEnumerator CaptureScreen(float durationToWait)
    {
        // Cleared first so that IsTransitionOutSceneFinished holds the transition until the new
        // texture exists.
        _captureScreen = null;

        if(durationToWait > 0)
        {
            // A realtime wait, unaffected by Time.timeScale, for the black fade's computed
            // duration.
            yield return new WaitForSecondsRealtime(durationToWait);
        }

        // ReadPixels must run after rendering has finished for the frame; otherwise it would read
        // an incomplete buffer.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;

        // One full-screen RGB24 copy without mipmaps; at 1920x1080 that is 1920*1080*3, about 6.2
        // MB.
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        // Apply uploads the pixels read on the CPU so the texture can be drawn as a sprite.
        tex.Apply();

        _captureScreen = tex;
    }

    //-------------------------------------------------------------------------------
    // STATES
    //-------------------------------------------------------------------------------

    protected override void StateTransitionOutScene(E_FSM_EVENT stateEvent)
    {
        // The base handling, which is the update-time completion check, runs before the enter and
        // exit work below.
        base.StateTransitionOutScene(stateEvent);

        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                _coroutineCaptureScreen = null;
                if (m_ImageScreenTransition != null && _CanCaptureScreen())
                {
                    // Hidden so that a previous capture image is not part of the new capture.
                    m_ImageScreenTransition.gameObject.SetActive(false);

                    float durationToWait = 0;
                    if(bhvFadeBlack)
                    {
                        // The capture waits as long as the black fade needs to become fully in.
                        durationToWait = bhvFadeBlack.ComputeDurationToBeIn();
                    }
                    _coroutineCaptureScreen = StartCoroutine(CaptureScreen(durationToWait));
                }
                if (bhvFade)
                {
                    bhvFade.GoingIn();
                }
                if (bhvFadeBlack)
                {
                    bhvFadeBlack.gameObject.SetActive(true);
                    // Forced to the fully out end first, so GoingIn always plays from out to in
                    // even if the fade was left in.
                    bhvFadeBlack.GoingOutFinished();
                    bhvFadeBlack.GoingIn();
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                break;
            case E_FSM_EVENT.FSM_EXIT:
                // Stops a capture that is still running if the state is left early; _captureScreen
                // then stays null and no image is shown.
                if (_coroutineCaptureScreen != null)
                {
                    StopCoroutine(_coroutineCaptureScreen);
                }
                if (_captureScreen != null && m_ImageScreenTransition != null)
                {
                    if (bhvFadeBlack)
                    {
                        // The captured image takes over from the black overlay for the OUT_SCENE
                        // period.
                        bhvFadeBlack.gameObject.SetActive(false);
                    }

                    // The rect covers the whole captured texture, with the pivot at the
                    // bottom-left corner.
                    Sprite newSprite = Sprite.Create(_captureScreen, new Rect(0, 0, _captureScreen.width, _captureScreen.height), Vector2.zero);
                    m_ImageScreenTransition.sprite = newSprite;
                    m_ImageScreenTransition.gameObject.SetActive(true);
                }
                break;
        }
    }

    protected override void StateOutScene(E_FSM_EVENT stateEvent)
    {
        base.StateOutScene(stateEvent);

        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                if (vfxFade)
                {
                    // The particles play while the scene sits in OUT_SCENE and are stopped when
                    // the in transition begins.
                    vfxFade.Play();
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                break;
            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }

    protected override void StateTransitionInScene(E_FSM_EVENT stateEvent)
    {
        base.StateTransitionInScene(stateEvent);

        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                if (bhvFade)
                {
                    bhvFade.GoingOut();
                }
                if (vfxFade)
                {
                    vfxFade.Stop();
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                break;
            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }

    protected override void StateInScene(E_FSM_EVENT stateEvent)
    {
        base.StateInScene(stateEvent);

        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                // Runs only when a capture was shown: the sprite and texture references are
                // dropped and the image is hidden, so the next transition starts without a
                // capture.
                if (_captureScreen != null && m_ImageScreenTransition != null)
                {
                    m_ImageScreenTransition.sprite = null;
                    _captureScreen = null;
                    m_ImageScreenTransition.gameObject.SetActive(false);
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                break;
            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }
}
