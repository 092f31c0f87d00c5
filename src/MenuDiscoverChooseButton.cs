/*
 * Controls the discover-menu buttons, where each index pairs an arrayFiole object with an
 * arrayPersonnage object. Awake switches off their alpha in/out behaviours but keeps the alpha-id
 * values under the arrayFiole objects active. ChooseButtonAspect asks the metagame manager for
 * each button's lock status and shows the arrayFiole object, the arrayPersonnage object, or a
 * cross-fade between them with an unlock effect. The two silhouette methods move every non-alpha
 * in/out value out or in with zero duration and disable the alpha-id ones. Going out also makes
 * every button non-interactive.
 */
using UnityEngine;

public class MenuDiscoverChooseButton : MonoBehaviour {
    /// <summary>
    /// arrayFiole and arrayPersonnage are indexed in parallel; loops run to arrayFiole.Length, so
    /// arrayPersonnage needs at least as many entries.
    /// </summary>
    public GameObject[] arrayFiole;
    public GameObject[] arrayPersonnage;

    /// <summary>
    /// Optional effect for each index; a shorter array or a null entry is skipped in
    /// ChooseButtonAspect.
    /// </summary>
    public PlayFx[] arrayFxUnlock;

    void Awake()
    {
        for (int i = 0; i < arrayFiole.Length; ++i)
        {
            // Either lookup may find nothing, so each result is checked before use.
            BhvInOutAlpha bhvInOutPersonnage = Service.Bhv_GetWithId<BhvInOutAlpha>(arrayPersonnage[i], BhvInOutAlpha.ID);
            BhvInOutAlpha bhvInOutFiole = Service.Bhv_GetWithId<BhvInOutAlpha>(arrayFiole[i], BhvInOutAlpha.ID);

            if (bhvInOutPersonnage)
                bhvInOutPersonnage.enabled = false;
            if (bhvInOutFiole)
            {
                bhvInOutFiole.enabled = false;

                BhvInOutValue[] arrayBhvInOutValueFiole = bhvInOutFiole.GetComponentsInChildren<BhvInOutValue>();

                for (int j = 0; j < arrayBhvInOutValueFiole.Length; ++j)
                {
                    // The top-level alpha behaviour is off, but alpha-id values under the
                    // arrayFiole object are turned on.
                    if (arrayBhvInOutValueFiole[j].idBhv == BhvInOutAlpha.ID)
                        arrayBhvInOutValueFiole[j].enabled = true;
                }
            }
        }
    }

    public void GoingOutToSilouhette()
    {
        BhvInOutValue[] arrayBhvInOutValue = GetComponentsInChildren<BhvInOutValue>();

        for (int i = 0; i < arrayBhvInOutValue.Length; ++i)
        {
            // Non-alpha values go out with a zero duration, while alpha-id values are disabled.
            if (arrayBhvInOutValue[i].idBhv != BhvInOutAlpha.ID)
            {
                arrayBhvInOutValue[i].GoingOutDuration(0);
            }
            else
            {
                arrayBhvInOutValue[i].enabled = false;
            }
        }

        // Every button is made non-interactive. GoingInFromSilouhette does not restore this;
        // ChooseButtonAspect does so for the object it shows.
        for (int i = 0; i < arrayFiole.Length; ++i)
        {
            if (arrayFiole[i].GetComponent<ButtonWithRenderer>())
            {
                arrayFiole[i].GetComponent<ButtonWithRenderer>().interactive = false;
            }
        }

        for (int i = 0; i < arrayPersonnage.Length; ++i)
        {
            if (arrayPersonnage[i].GetComponent<ButtonWithRenderer>())
            {
                arrayPersonnage[i].GetComponent<ButtonWithRenderer>().interactive = false;
            }
        }
    }

    public void GoingInFromSilouhette()
    {
        BhvInOutValue[] arrayBhvInOutValue = GetComponentsInChildren<BhvInOutValue>();

        for (int i = 0; i < arrayBhvInOutValue.Length; ++i)
        {
            if (arrayBhvInOutValue[i].idBhv != BhvInOutAlpha.ID)
            {
                arrayBhvInOutValue[i].GoingInDuration(0);
            }
            else
            {
                arrayBhvInOutValue[i].enabled = false;
            }
        }
    }

    public void ChooseButtonAspect()
    {
        for (int i = 0; i < arrayFiole.Length; ++i)
        {
            // i + 1 turns the zero-based index into the number passed to the manager; index 0 asks
            // for 1 and index 9 asks for 10.
            switch (AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.GetButtonLockedStatus(ManagerMetaGameEduc04.E_BUTTON_TYPE.MENU_DISCOVER_CHIFFRE, i + 1, -1))
            {
                case ManagerMetaGameEduc04.E_BUTTON_STATUS.LOCKED:
                    // LOCKED shows only the arrayFiole object and makes it clickable.
                    arrayPersonnage[i].SetActive(false);
                    arrayFiole[i].SetActive(true);
                    if (arrayFiole[i].GetComponent<ButtonWithRenderer>())
                    {
                        arrayFiole[i].GetComponent<ButtonWithRenderer>().interactive = true;
                    }
                    break;
                case ManagerMetaGameEduc04.E_BUTTON_STATUS.JUST_UNLOCKED:
                    // JUST_UNLOCKED keeps both objects active, with only the arrayPersonnage
                    // object clickable, so the two can cross-fade.
                    arrayPersonnage[i].SetActive(true);

                    if (arrayPersonnage[i].GetComponent<ButtonWithRenderer>())
                    {
                        arrayPersonnage[i].GetComponent<ButtonWithRenderer>().interactive = true;
                    }

                    arrayFiole[i].SetActive(true);
                    if (arrayFiole[i].GetComponent<ButtonWithRenderer>())
                    {
                        arrayFiole[i].GetComponent<ButtonWithRenderer>().interactive = false;
                    }

                    // The arrayPersonnage alpha starts at 0 and goes in, while the arrayFiole
                    // alpha below starts at 1 and goes out.
                    BhvInOutAlpha bhvInOutPersonnage = Service.Bhv_GetWithId<BhvInOutAlpha>(arrayPersonnage[i], BhvInOutAlpha.ID);
                    if (bhvInOutPersonnage)
                    {
                        bhvInOutPersonnage.enabled = true;
                        bhvInOutPersonnage.SetValue(0.0f);
                        bhvInOutPersonnage.GoingIn();
                    }

                    BhvInOutAlpha bhvInOutFiole = Service.Bhv_GetWithId<BhvInOutAlpha>(arrayFiole[i], BhvInOutAlpha.ID);
                    if (bhvInOutFiole)
                    {
                        bhvInOutFiole.enabled = true;
                        bhvInOutFiole.SetValue(1.0f);
                        bhvInOutFiole.GoingOut();

                        BhvInOutValue[] arrayBhvInOutValueFiole = bhvInOutFiole.GetComponentsInChildren<BhvInOutValue>();

                        // The arrayFiole's alpha-id children are also reset to 1 and sent out so
                        // they fade together with their parent.
                        for (int j = 0; j < arrayBhvInOutValueFiole.Length; ++j)
                        {
                            if (arrayBhvInOutValueFiole[j].idBhv == BhvInOutAlpha.ID)
                            {
                                arrayBhvInOutValueFiole[j].enabled = true;
                                arrayBhvInOutValueFiole[j].SetValue(1f);
                                arrayBhvInOutValueFiole[j].GoingOut();
                            }
                        }
                    }

                    // The just-unlocked mark is cleared in the manager once the animation has been
                    // started.
                    AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.SetButtonJustUnlockedDesc(false, ManagerMetaGameEduc04.E_BUTTON_TYPE.MENU_DISCOVER_CHIFFRE, i + 1, -1);

                    // The bounds check allows fewer effects than buttons.
                    if (i < arrayFxUnlock.Length && arrayFxUnlock[i])
                        arrayFxUnlock[i].Play();
                    break;
                case ManagerMetaGameEduc04.E_BUTTON_STATUS.UNLOCKED:
                    // UNLOCKED shows only the arrayPersonnage object and makes it clickable.
                    arrayPersonnage[i].SetActive(true);
                    if (arrayPersonnage[i].GetComponent<ButtonWithRenderer>())
                    {
                        arrayPersonnage[i].GetComponent<ButtonWithRenderer>().interactive = true;
                    }
                    arrayFiole[i].SetActive(false);
                    break;
            }
        }
    }
}
