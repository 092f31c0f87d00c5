/*
 * Builds the profile list screen by cloning a hidden template button once per profile of
 * ManagerProfil, plus a new-profile slot when another profile may be added, stacked downwards from
 * the template. The buttons are rebuilt from scratch on enable and after each create, delete,
 * cancel or valid event of the edition panel, and the scroll content is resized to fit them. Only
 * enabling and creating also scroll the view to the current profile. A click selects a profile,
 * edits the current one, opens a blank edition for the new slot, or shows a popup when no profile
 * can be added. Button index equals profile index throughout, which the selection and scroll code
 * rely on.
 */
using UnityEngine;

// profil ui container
public class ProfilController : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Set by the constructor, so each newly constructed instance replaces the previous one.
    /// </summary>
    public static ProfilController profilController = null;

    public UIProfilButton templateProfilButton;
    public UITablesStatistics     tablesStatistics;
    public UIProfilPersonnalInfos personnalInfos;
    public UIProfilEdition        profilEdition;
    public UIPopup                popupNoMoreProfil;
    public UIPopup                popupLockLite;

    /// <summary>
    /// Vertical gap in pixels between two stacked buttons, also used as padding when the content
    /// height is computed.
    /// </summary>
    public int NbPixelBetweenProfilButton = 20;

    /// <summary>
    /// Clones in profile order, followed by the new-profile slot when it exists; entry i stands for
    /// profile i.
    /// </summary>
    private System.Collections.Generic.List<UIProfilButton> _listButtonProfil = new System.Collections.Generic.List<UIProfilButton>();

    private ProfilController()
    {
        profilController = this;
    }

    /// <summary>
    /// Awake runs before the first OnEnable, so the edition panel and this popup start hidden
    /// before any list is built.
    /// </summary>
    private void Awake()
    {
        if (profilEdition)
        {
            profilEdition.gameObject.SetActive(false);
        }
        if (popupNoMoreProfil)
        {
            popupNoMoreProfil.gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        _InitProfilTable(true);

        if (this.profilEdition)
        {
            // Listeners are added on every enable and removed in OnDisable, so toggling the object
            // does not stack duplicates; only a creation rescrolls to the current profile.
            this.profilEdition.OnCreate.AddListener(this._InitProfilTableWithPosition);
            this.profilEdition.OnDelete.AddListener(this._InitProfilTableWithoutPosition);
            this.profilEdition.OnCancel.AddListener(this._InitProfilTableWithoutPosition);
            this.profilEdition.OnValid.AddListener(this._InitProfilTableWithoutPosition);
        }
    }

    private void OnDisable()
    {
        if (this.profilEdition)
        {
            this.profilEdition.OnCreate.RemoveListener(this._InitProfilTableWithPosition);
            this.profilEdition.OnDelete.RemoveListener(this._InitProfilTableWithoutPosition);
            this.profilEdition.OnCancel.RemoveListener(this._InitProfilTableWithoutPosition);
            this.profilEdition.OnValid.RemoveListener(this._InitProfilTableWithoutPosition);
        }
    }

    /// <summary>
    /// Called with null for the new-profile slot. The clone keeps the template's parent and x, and
    /// its y is the template's minus (height + gap) times the index: with a template at y -30,
    /// height 100 and gap 20, indexes 0, 1 and 2 land at -30, -150 and -270.
    /// </summary>
    private void _CreateProfilButton(int indexButton, ManagerProfil.ProfilInfos profilInfos)
    {
        if (templateProfilButton != null)
        {
            Transform tmpContainer = templateProfilButton.transform.parent;

            GameObject tmpObjInstantiate = Instantiate(templateProfilButton.gameObject, templateProfilButton.transform.position, templateProfilButton.transform.rotation, tmpContainer);
            // The template is kept inactive, so each clone must be activated.
            tmpObjInstantiate.SetActive(true);
            UIProfilButton uiProfilButton = tmpObjInstantiate.GetComponent<UIProfilButton>();
            uiProfilButton.FillProfilInfos(profilInfos);

            this._listButtonProfil.Add(uiProfilButton);

            RectTransform tmpTransform = tmpObjInstantiate.GetComponent<RectTransform>();
            if (tmpTransform)
            {
                float fPosBegin = templateProfilButton.GetComponent<RectTransform>().anchoredPosition3D.y;
                float fButtonHeight = templateProfilButton.GetComponent<RectTransform>().sizeDelta.y;
                float fPosY = fPosBegin - (fButtonHeight + NbPixelBetweenProfilButton) * (indexButton);
                Vector3 tmpV3 = tmpTransform.anchoredPosition3D;
                tmpV3.y = fPosY;
                tmpTransform.anchoredPosition3D  = tmpV3;
            }
        }
    }

    private void _InitProfilTableWithPosition()
    {
        _InitProfilTable(true);
    }

    private void _InitProfilTableWithoutPosition()
    {
        _InitProfilTable(false);
    }

    private void _InitProfilTable(bool bModifyPosition)
    {
        // destroy current buttons
        for (int indexProfilButton =0; indexProfilButton < _listButtonProfil.Count; ++indexProfilButton)
        {
            Destroy(_listButtonProfil[indexProfilButton].gameObject);
        }
        // The list is cleared right away so the new clones are numbered from 0 again.
        _listButtonProfil.Clear();

        if (templateProfilButton)
        {
            // make sure template button is not visible
            templateProfilButton.gameObject.SetActive(false);

            // create new button
            int nbProfilInfos = AppController.appController.managerProfil.GetNbProfilInfos();
            for (int indexProfil = 0; indexProfil < nbProfilInfos; ++indexProfil)
            {
                ManagerProfil.ProfilInfos profilInfo = AppController.appController.managerProfil.GetProfilInfos(indexProfil);

                this._CreateProfilButton(indexProfil, profilInfo);
            }

            // create NEW button
            if (AppController.appController.managerProfil.CanAddNewProfil())
            {
                this._CreateProfilButton(nbProfilInfos, null);
            }
 
            // resize content
            RectTransform tmpRectTransform = templateProfilButton.transform.parent.GetComponentInParent<RectTransform>();
            Vector2 tmpSizeDelta = tmpRectTransform.sizeDelta;
            // Content height counts nbProfilInfos + 1 buttons, nbProfilInfos + 2 gaps and twice
            // the template's offset: 3 profiles, height 100, gap 20 and y -30 give 400 + 100 + 60
            // = 560.
            tmpSizeDelta.y = (nbProfilInfos + 1) * templateProfilButton.GetComponent<RectTransform>().sizeDelta.y;
            tmpSizeDelta.y += (nbProfilInfos + 2) * this.NbPixelBetweenProfilButton; // bottom & top
            tmpSizeDelta.y += Mathf.Abs(templateProfilButton.GetComponent<RectTransform>().anchoredPosition3D.y) * 2; // first button at 2 times position
            tmpRectTransform.sizeDelta = tmpSizeDelta;

            if (bModifyPosition)
            {
                // set position
                var scrollRect = this.GetComponentInChildren<UnityEngine.UI.ScrollRect>(true);
                if (scrollRect)
                {
                    RectTransform rectTransformContent = templateProfilButton.transform.parent.GetComponentInParent<RectTransform>();
                    // The furthest the content can scroll is its height minus the viewport height,
                    // and never below 0 when everything fits.
                    float maxPosition = Mathf.Max(0, rectTransformContent.sizeDelta.y - scrollRect.GetComponent<RectTransform>().sizeDelta.y);

                    int nCurProfilIndex = AppController.appController.managerProfil.curProfilIndex;
                    // A negative curProfilIndex means no current profile, and the scroll then
                    // stays where it is; otherwise it indexes the buttons because button i is
                    // profile i.
                    if (nCurProfilIndex >= 0)
                    {
                        UIProfilButton profilButton = this._listButtonProfil[nCurProfilIndex];
                        // The offset brings the current button up to the template's place at the
                        // top: template y -30 and a button at -270 give 240, capped at
                        // maxPosition.
                        float position = templateProfilButton.GetComponent<RectTransform>().anchoredPosition.y - profilButton.GetComponent<RectTransform>().anchoredPosition.y;
                        position = Mathf.Min(maxPosition, position);

                        Vector2 anchorPos = rectTransformContent.anchoredPosition;
                        anchorPos.y = position;
                        rectTransformContent.anchoredPosition = anchorPos;
                    }
                }
            }

        }


        // Statistics are shown only for a valid current profile; their buttons are built here and
        // filled by _UpdateSelectedProfil below.
        if (tablesStatistics)
        {
            if (AppController.appController.managerProfil.IsCurProfilValid())
            {
                tablesStatistics.gameObject.SetActive(true);
                tablesStatistics.CreateTablesStatisticsButton();
            }
            else
            {
                tablesStatistics.gameObject.SetActive(false);
            }
        }

        _UpdateSelectedProfil();
    }

    private void _UpdateSelectedProfil()
    {
        for (int indexProfilButton = 0; indexProfilButton < this._listButtonProfil.Count; ++indexProfilButton)
        {
            // Only the button whose index equals curProfilIndex is highlighted, and the
            // new-profile slot never matches an existing profile.
            this._listButtonProfil[indexProfilButton].SetSelectedProfil(indexProfilButton == AppController.appController.managerProfil.curProfilIndex);
        }

        if (personnalInfos)
        {
            // The as cast yields null when the current profile is not a ProfilInfosEduc04, and
            // FillInfos receives it as is.
            ManagerProfilEduc04.ProfilInfosEduc04 curProfilInfos = AppControllerEduc04.appControllerEduc04.managerProfilEduc04.GetCurProfilInfos() as ManagerProfilEduc04.ProfilInfosEduc04;
            personnalInfos.FillInfos(curProfilInfos);
        }
        if (tablesStatistics)
        {
            if (AppController.appController.managerProfil.IsCurProfilValid())
            {
                tablesStatistics.gameObject.SetActive(true);
                tablesStatistics.FillTableWithStatistics();
            }
            else
            {
                tablesStatistics.gameObject.SetActive(false);
            }
        }
    }

    public void ButtonEditCurProfil()
    {
        _OpenProfilEdition(AppController.appController.managerProfil.GetCurProfilInfos());
    }

    public void ChangeProfil(UIProfilButton profilButton)
    {
        int indexButton = this.GetButtonIndex(profilButton);
        if (indexButton >= 0)
        {
            // A click on the already current profile opens its edition; an index past the profiles
            // is the new-profile slot.
            if (indexButton == AppController.appController.managerProfil.curProfilIndex)
            {
                _OpenProfilEdition(AppController.appController.managerProfil.GetCurProfilInfos());
            }
            else
            {
                if (indexButton < AppController.appController.managerProfil.GetNbProfilInfos())
                {
                    // Switching profile does not rebuild the buttons; the refresh below updates
                    // the highlight, personal infos and statistics.
                    AppController.appController.managerProfil.ChangeCurProfil(indexButton);
                }
                else
                {
                    if (AppController.appController.managerProfil.CanAddNewProfil())
                    {
                        _OpenProfilEdition(null);
                    }
                    else
                    {
                        // With no room for another profile, the lite build shows its own popup and
                        // the full build shows the no-more-profile one.
                        if (AppController.appController.managerIAP.IsLite)
                        {
                            this.popupLockLite.Open();
                        }
                        else
                        {
                            this.popupNoMoreProfil.Open();
                        }
                    }
                }
            }
        }

        this._UpdateSelectedProfil();
    }

    private void _OpenProfilEdition(ManagerProfil.ProfilInfos profilInfo)
    {
        if (profilEdition)
        {
            profilEdition.Open(profilInfo);
        }
    }

    private int GetButtonIndex(UIProfilButton profilButton)
    {
        if (this._listButtonProfil != null)
        {
            // FindIndex returns -1 for a button not in the list, which ChangeProfil ignores apart
            // from the final refresh.
            return this._listButtonProfil.FindIndex(x => x == profilButton);
        }

        return -1;
    }
}
