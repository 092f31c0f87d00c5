/*
 * Drives a profile form with a name field and a two-position level selector (0 normal, 1 libre).
 * It pairs a valid button with a cancel-side button and has a delete confirmation popup. Open
 * shows the form and FillInfos picks the mode: an existing profile pairs buttonValid with
 * buttonDelete, while null pairs buttonCreate with buttonCancel and focuses the field after two
 * seconds. Each frame, Update toggles the placeholder and enables the current valid button only
 * while the name is non-empty. ButtonValid creates or updates the profile, saves and raises
 * OnCreate or OnValid, and cancel and delete raise their own events.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIProfilEdition : UnityEngine.MonoBehaviour
{
    public UnityEngine.UI.InputField textProfilName;
    public LoopGameObjectArray niveau;
    public Button buttonValid;
    public Button buttonCreate;
    public Button buttonCancel;
    public Button buttonDelete;
    public UIPopup popupDeleteConfirmation;

    public GameObject m_Niveau;

    // profil management
    public UnityEngine.Events.UnityEvent OnCreate;
    public UnityEngine.Events.UnityEvent OnDelete;
    public UnityEngine.Events.UnityEvent OnCancel;
    public UnityEngine.Events.UnityEvent OnValid;

    /// <summary>
    /// Null means create mode; set by FillInfos, and replaced by ButtonValid with the new profile.
    /// </summary>
    private ManagerProfil.ProfilInfos _curProfilInfo = null;
    /// <summary>
    /// The button pair for the current mode; until FillInfos sets it, _UpdateButtonValid does
    /// nothing.
    /// </summary>
    private Button _curButtonValid = null;
    private Button _curButtonCancel = null;

    /// <summary>
    /// Hides every button and the popup; FillInfos, called by Open after showing the form,
    /// re-activates the pair for the mode.
    /// </summary>
    private void OnEnable()
    {
        this._UpdateButtonValid();

        if (buttonValid)
        {
            buttonValid.gameObject.SetActive(false);
        }
        if (buttonCreate)
        {
            buttonCreate.gameObject.SetActive(false);
        }
        if (buttonCancel)
        {
            buttonCancel.gameObject.SetActive(false);
        }
        if (buttonDelete)
        {
            buttonDelete.gameObject.SetActive(false);
        }
        if (popupDeleteConfirmation)
        {
            popupDeleteConfirmation.gameObject.SetActive(false);
        }
        if (m_Niveau)
        {
            m_Niveau.SetActive(false);
        }
    }

    private void Update()
    {
        this._UpdatePlaceholder();
        this._UpdateButtonValid();
    }

    public void FillInfos(ManagerProfil.ProfilInfos profilInfo)
    {
        this._curProfilInfo = profilInfo;

        // Null when a plain ProfilInfos is passed; the existing-profile branch reads niveau from
        // it.
        var profilInfoEduc = profilInfo as ManagerProfilEduc04.ProfilInfosEduc04;

        if (this._curProfilInfo != null)
        {
            if (textProfilName)
            {
                textProfilName.text = this._curProfilInfo.userName;
            }
            if (this.niveau)
            {
                // A libre profile shows index 1 with the selector locked and its texts at 2/3
                // alpha, so this form cannot switch it back to normal.
                if (profilInfoEduc.niveau == ManagerProfilEduc04.ProfilInfosEduc04.E_NIVEAU.LIBRE)
                {
                    niveau.SetIndex(1);

                    if (niveau.GetComponent<UnityEngine.UI.Button>())
                    {
                        niveau.GetComponent<UnityEngine.UI.Button>().interactable = false;
                    }

                    var tmpText = niveau.GetComponentsInChildren<Text>(true);
                    for (int textIndex = 0; textIndex < tmpText.Length; ++textIndex)
                    {
                        Color tmpColor = tmpText[textIndex].color;
                        tmpColor.a = 1.0f * 0.6666667f;
                        tmpText[textIndex].color = tmpColor;
                    }
                }
                else
                {
                    niveau.SetIndex(0);

                    if (niveau.GetComponent<UnityEngine.UI.Button>())
                    {
                        niveau.GetComponent<UnityEngine.UI.Button>().interactable = true;
                    }

                    var tmpText = niveau.GetComponentsInChildren<Text>(true);
                    for (int textIndex = 0; textIndex < tmpText.Length; ++textIndex)
                    {
                        Color tmpColor = tmpText[textIndex].color;
                        tmpColor.a = 1.0f;
                        tmpText[textIndex].color = tmpColor;
                    }
                }
            }

            // In edit mode the delete button takes the cancel slot.
            this._curButtonValid = this.buttonValid;
            this._curButtonCancel = this.buttonDelete;

            this._curButtonValid.interactable = true;
            if (this._curButtonValid.GetComponentInChildren<BhvInOutAlpha>())
            {
                // A zero duration shows it at once, since an existing profile already has a name.
                this._curButtonValid.GetComponentInChildren<BhvInOutAlpha>().GoingInDuration(0.0f);
            }
        }
        else
        {
            if (this.textProfilName)
            {
                this.textProfilName.text = string.Empty;
                // Started by name so Close can stop it with the same string.
                StartCoroutine("ActivateInputFieldName");
            }

            if (this.niveau)
            {
                this.niveau.SetIndex(0);

                if (niveau.GetComponent<UnityEngine.UI.Button>())
                {
                    niveau.GetComponent<UnityEngine.UI.Button>().interactable = true;
                }

                var tmpText = niveau.GetComponentsInChildren<Text>(true);
                for (int textIndex = 0; textIndex < tmpText.Length;++textIndex )
                {
                    Color tmpColor = tmpText[textIndex].color;
                    tmpColor.a = 1.0f;
                    tmpText[textIndex].color = tmpColor;
                }
            }

            // Create mode starts with the valid button disabled and hidden instantly;
            // _UpdateButtonValid enables it once text is typed.
            this._curButtonValid = this.buttonCreate;
            this._curButtonCancel = this.buttonCancel;

            this._curButtonValid.interactable = false;
            if (this._curButtonValid.GetComponentInChildren<BhvInOutAlpha>())
            {
                this._curButtonValid.GetComponentInChildren<BhvInOutAlpha>().GoingOutDuration(0.0f);
            }
        }

        if (this._curButtonValid)
        {
            this._curButtonValid.gameObject.SetActive(true);
        }

        if (this._curButtonCancel)
        {
            this._curButtonCancel.gameObject.SetActive(true);
        }
    }

    private System.Collections.IEnumerator ActivateInputFieldName()
    {
        // Realtime wait, so it still elapses when the time scale is 0; it then focuses only if the
        // user has not focused or typed meanwhile.
        yield return new WaitForSecondsRealtime(2.0f);
        if (textProfilName && !textProfilName.isFocused && string.IsNullOrEmpty(textProfilName.text))
        {
            textProfilName.ActivateInputField();
        }
    }

    /// <summary>
    /// Runs every frame, so GoingIn or GoingOut is called again on each frame in the same state.
    /// </summary>
    private void _UpdateButtonValid()
    {
        if (this._curButtonValid)
        {
            // Only emptiness is tested; a name of spaces counts as filled.
            if (this.textProfilName.text != string.Empty)
            {
                this._curButtonValid.interactable = true;

                if (this._curButtonValid.GetComponentInChildren<BhvInOutAlpha>())
                {
                    this._curButtonValid.GetComponentInChildren<BhvInOutAlpha>().GoingIn();
                }
            }
            else
            {
                if (this._curButtonValid.GetComponentInChildren<BhvInOutAlpha>())
                {
                    this._curButtonValid.GetComponentInChildren<BhvInOutAlpha>().GoingOut();
                }
                this._curButtonValid.interactable = false;
            }
        }
    }

    private void _UpdatePlaceholder()
    {
        if (this.textProfilName)
        {
            if (this.textProfilName.isFocused)
            {
                // The placeholder is hidden while the field has focus, even when it is empty.
                this.textProfilName.placeholder.gameObject.SetActive(false);
            }
            else
            {
                this.textProfilName.placeholder.gameObject.SetActive(true);
            }
        }
    }

    public void ButtonCancel()
    {
        this.OnCancel.Invoke();
        this.Close();
    }

    /// <summary>
    /// Only opens the popup; ButtonDeleteConfirm or ButtonDeleteCancel follow from it.
    /// </summary>
    public void ButtonDelete()
    {
        this.popupDeleteConfirmation.Open();
    }

    public void ButtonDeleteConfirm()
    {
        AppController.appController.managerProfil.DeleteProfil(this._curProfilInfo);
        this.OnDelete.Invoke();
        this.Close();
    }

    /// <summary>
    /// Raises OnCancel but leaves the form open.
    /// </summary>
    public void ButtonDeleteCancel()
    {
        this.OnCancel.Invoke();
    }

    public void ButtonValid()
    {
        // Stays -1 when editing an existing profile; otherwise it holds the index returned by
        // AddProfil.
        int newProfilIndex = -1;
        if (this._curProfilInfo == null)
        {
            this._curProfilInfo = AppController.appController.managerProfil.CreateProfil();
            newProfilIndex = AppController.appController.managerProfil.AddProfil(this._curProfilInfo);
        }

        bool bNewNiveauIsLibre = false;
        if (this._curProfilInfo != null)
        {
            var profilinfoEduc04 = this._curProfilInfo as ManagerProfilEduc04.ProfilInfosEduc04;

            if (this.textProfilName)
            {
                this._curProfilInfo.userName = this.textProfilName.text;
            }
            if (this.niveau)
            {
                // Read before niveau is overwritten, so the flag is set only when the stored level
                // is NORMAL and the selector is on 1.
                if (niveau.IndexCurActive == 1 && profilinfoEduc04.niveau == ManagerProfilEduc04.ProfilInfosEduc04.E_NIVEAU.NORMAL)
                {
                    bNewNiveauIsLibre = true;
                }

                // Niveau = "1: Libre" or "0: Normal" 
                if (niveau.IndexCurActive == 1)
                {
                    profilinfoEduc04.niveau = ManagerProfilEduc04.ProfilInfosEduc04.E_NIVEAU.LIBRE;
                }
                else
                {
                    profilinfoEduc04.niveau = ManagerProfilEduc04.ProfilInfosEduc04.E_NIVEAU.NORMAL;
                }
            }
        }

        // A new profile becomes current through ChangeCurProfil; an edit saves all data directly.
        if (newProfilIndex != -1)
        {
            AppController.appController.managerProfil.ChangeCurProfil(newProfilIndex);
        }
        else
        {
            AppController.appController.managerSave.SaveAllData();
        }

        // seen intro / defi
        if (bNewNiveauIsLibre)
        {
            // Marks both intros seen, every level 1 to 10 discovered and tables 1 to level learned
            // for each level: 1 + 2 + … + 10 = 55 pairs. SaveDataSpecific then stores them.
            AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.SeeDiscoverIntro();
            AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.SeeLearnInversion();

            for (int indexLevel = 1; indexLevel <= 10; ++indexLevel)
            {
                AppControllerEduc04.appControllerEduc04.managerOperationEduc04.DiscoverChiffreNoUnlock(indexLevel);
                for (int indexTable = 1; indexTable <= indexLevel; ++indexTable)
                {
                    AppControllerEduc04.appControllerEduc04.managerOperationEduc04.LearnOperationNoUnlock(indexLevel, indexTable);
                }
            }
            AppController.appController.managerSave.SaveDataSpecific();
        }

        if (newProfilIndex != -1)
        {
            this.OnCreate.Invoke();
        }
        else
        {
            this.OnValid.Invoke();
        }

        this.Close();
    }

    /// <summary>
    /// FillInfos runs after the form is shown, so if showing it triggers OnEnable, which hides all
    /// buttons, the pair FillInfos activates stays visible.
    /// </summary>
    public void Open(ManagerProfil.ProfilInfos profilInfo)
    {
        if (this.GetComponent<UIPopup>())
        {
            this.GetComponent<UIPopup>().Open();
        }
        else
        {
            this.gameObject.SetActive(true);
        }

        this.FillInfos(profilInfo);
    }

    public void Close()
    {
        // Stops a pending focus so a closed form cannot grab the keyboard two seconds later.
        StopCoroutine("ActivateInputFieldName");

        if (this.GetComponent<UIPopup>())
        {
            this.GetComponent<UIPopup>().Close();
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }
}
