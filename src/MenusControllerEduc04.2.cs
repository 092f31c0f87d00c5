using UnityEngine;
using UnityEngine.UI;

public class SubMenuControllerDefi : SubMenuController
{
    public BhvInOut bhvInOutButton;
    public BhvInOut bhvInOutTextLevel;
    public UIDrawElementAnimationsSpine drawElementAnimationsSpine;

    protected override void Awake()
    {
        base.Awake();
    }

    public override void Open()
    {
        base.Open();
        bhvInOutButton.gameObject.SetActive(false);
        bhvInOutTextLevel.gameObject.SetActive(false);
        // Passing 0 as the old count makes a selection kept from before reopen the button. Reset
        // snaps the gauge without animating.
        _UpdateTableSelection(0, true);
    }

    public override void Close()
    {
        base.Close();
        bhvInOutButton.gameObject.SetActive(false);
        bhvInOutTextLevel.gameObject.SetActive(false);
    }

    public void _UpdateTableSelection(int oldNbElement, bool reset)
    {
        // The button and level text are shown only when the selection goes from empty to
        // non-empty, and hidden again only on the reverse change. Changes between two non-empty
        // counts leave them as they are.
        if (oldNbElement == 0
            && AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection.Count > 0)
        {
            bhvInOutButton.gameObject.SetActive(true);
            bhvInOutTextLevel.gameObject.SetActive(true);
            bhvInOutButton.GoingIn();
            if (bhvInOutButton.GetComponent<UnityEngine.UI.Button>())
            {
                bhvInOutButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
            }
            bhvInOutTextLevel.GoingIn();
            // The gauge is snapped to 0 first, so its entry animation grows from empty up to the
            // count set below.
            drawElementAnimationsSpine.ResetToValue(0.0f);
            drawElementAnimationsSpine.gameObject.SetActive(true);
            drawElementAnimationsSpine.SendMessage("GoingIn", SendMessageOptions.DontRequireReceiver);
        }
        else if (oldNbElement > 0
            && AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection.Count == 0)
        {
            bhvInOutButton.GoingOut();
            if (bhvInOutButton.GetComponent<UnityEngine.UI.Button>())
            {
                bhvInOutButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
            }
            bhvInOutTextLevel.GoingOut();
        }
        
        if (AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection.Count >= 0)
        {
            if (bhvInOutTextLevel.GetComponent<UITextVariable>())
            {
                bhvInOutTextLevel.GetComponent<UITextVariable>().SetVariable(0, AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection.Count.ToString());
            }
            if (drawElementAnimationsSpine)
            {
                if (reset)
                {
                    drawElementAnimationsSpine.ResetToValue(AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection.Count);
                }
                else
                {
                    drawElementAnimationsSpine.SetValue(AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection.Count);
                }
            }
        }
    }

    public bool ButtonTableSwitch(int table)
    {
        int oldNbElement = AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection.Count;
        if (AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection.Contains(table))
        {
            AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection.Remove(table);
        }
        else
        {
            AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection.Add(table);
        }

        // Reset is false here, so the gauge animates to the new count instead of jumping.
        _UpdateTableSelection(oldNbElement, false);

        // True when the table was added, false when it was removed.
        return (oldNbElement < AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection.Count);
    }
}

public class SubMenuControllerReward : SubMenuController
{
    public UnityEngine.UI.ScrollRect srollViewRect;
    public GameObject scrollViewContent;

    private int _beginButtonScroll;
    private System.Collections.Generic.List<GameObject> listButton = new System.Collections.Generic.List<GameObject>();

    protected override void Awake()
    {
        base.Awake();

        Transform[] subTransform = scrollViewContent.GetComponentsInChildren<Transform>();
        for (int indexTransform = 0; indexTransform < subTransform.Length; ++indexTransform)
        {
            if (subTransform[indexTransform].parent == scrollViewContent.transform)
            {
                listButton.Add(subTransform[indexTransform].gameObject);
            }
        }

        // GetComponentsInChildren gives no reliable left-to-right order, so buttons are sorted by
        // world x. After sorting, list index + 1 is the table number used for GetRewardDesc and
        // GetMoneyFromTable.
        listButton.Sort((x, y) => x.GetComponent<RectTransform>().position.x.CompareTo(y.GetComponent<RectTransform>().position.x));
    }

    protected override void Start()
    {
        base.Start();
    }

    public override void Open()
    {
        _beginButtonScroll = -1;

        // This only applies when arriving straight from a Reward scene with no previous sub menu.
        // Scene ids start at 1, so id 1 maps to button 0.
        if (MenusController.menuController.prevSubMenu == null
            && AppController.appController.managerScene.m_prevSceneType == ManagerScene.SCENE_TAG_MENU_REWARD
            && AppController.appController.managerScene.m_prevSceneId > 0)
        {
            _beginButtonScroll = AppController.appController.managerScene.m_prevSceneId - 1;
        }

        // Otherwise focus the first table whose money already covers its first reward. When none
        // can afford it, the value stays -1 and the view stays at the start.
        if (_beginButtonScroll == -1)
        {
            for (int indexButton = 0; indexButton < listButton.Count; ++indexButton)
            {
                ManagerMetaGameEduc04.RewardDesc rewardDesc = AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.GetRewardDesc(indexButton + 1, 0);
                if (rewardDesc != null
                    && AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.GetMoneyFromTable(indexButton + 1) >= rewardDesc.price)
                {
                    _beginButtonScroll = indexButton;
                    break;
                }
            }
        }

        // position viewscroll
        float view = 0;
        float viewHalf = 0;
        if (srollViewRect && srollViewRect.GetComponent<RectTransform>())
        {
            view = srollViewRect.GetComponent<RectTransform>().rect.width;
            viewHalf = view / 2.0f;
        }

        if (listButton.Count > 0)
        {
            // size
            float fContentSize = scrollViewContent.GetComponent<RectTransform>().sizeDelta.x;
            // This assumes all buttons share the content width equally.
            float fButtonSize = fContentSize / listButton.Count;
            
            // position
            float contentPos = viewHalf - fButtonSize * (_beginButtonScroll+1) + listButton[0].GetComponent<RectTransform>().localPosition.x;
            // Never shift the content right of its start, so no empty gap shows on the left.
            contentPos = Mathf.Min(contentPos, 0);
            // Never scroll past the end. With the numbers above the lower bound is -2000 + 800 =
            // -1200.
            contentPos = Mathf.Max(contentPos, -fContentSize + view);

            Vector3 tmpPos = scrollViewContent.GetComponent<RectTransform>().localPosition;
            tmpPos.x = contentPos;
            scrollViewContent.GetComponent<RectTransform>().localPosition = tmpPos;
        }


        base.Open();
    }
}



public class SubMenuControllerStart : SubMenuController
{
    public UnityEngine.UI.Button buttonPlay;
    public UnityEngine.UI.Button buttonCreateProfil;

    private SubMenuControllerStart()
    {
    }

    public override void Open()
    {
        base.Open();

        if (AppController.appController.managerProfil.IsCurProfilValid())
        {
            if (buttonPlay)
            {
                buttonPlay.gameObject.SetActive(true);
                buttonPlay.interactable = true;
                buttonPlay.GetComponent<BhvInOutAlpha>().GoingIn();
            }
            if (buttonCreateProfil)
            {
                buttonCreateProfil.gameObject.SetActive(false);
            }
        }
        else
        {
            if (buttonCreateProfil)
            {
                buttonCreateProfil.gameObject.SetActive(true);
                buttonCreateProfil.interactable = true;
                buttonCreateProfil.GetComponent<BhvInOutAlpha>().GoingIn();
            }
            if (buttonPlay)
            {
                buttonPlay.gameObject.SetActive(false);
            }
        }
    }

    protected override void Update()
    {
        base.Update();
    }
}

// profil ui container
public class ProfilController : UnityEngine.MonoBehaviour
{
    public static ProfilController profilController = null;

    public UIProfilButton templateProfilButton;
    public UITablesStatistics     tablesStatistics;
    public UIProfilPersonnalInfos personnalInfos;
    public UIProfilEdition        profilEdition;
    public UIPopup                popupNoMoreProfil;
    public UIPopup                popupLockLite;

    public int NbPixelBetweenProfilButton = 20;

    private System.Collections.Generic.List<UIProfilButton> _listButtonProfil = new System.Collections.Generic.List<UIProfilButton>();

    /// <summary>
    /// This static reference is what UIProfilButton uses to report clicks.
    /// </summary>
    private ProfilController()
    {
        profilController = this;
    }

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
        // The list is rebuilt on every enable so it reflects profiles changed while hidden.
        _InitProfilTable(true);

        if (this.profilEdition)
        {
            // Only creating a profile scrolls the list to the current profile. Delete, cancel and
            // validate rebuild the list but keep the scroll where it was.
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

    private void _CreateProfilButton(int indexButton, ManagerProfil.ProfilInfos profilInfos)
    {
        if (templateProfilButton != null)
        {
            Transform tmpContainer = templateProfilButton.transform.parent;

            GameObject tmpObjInstantiate = (GameObject)Instantiate(templateProfilButton.gameObject, templateProfilButton.transform.position, templateProfilButton.transform.rotation, tmpContainer);
            tmpObjInstantiate.SetActive(true);
            UIProfilButton uiProfilButton = tmpObjInstantiate.GetComponent<UIProfilButton>();
            // A null profile gives the green localized "new profile" label.
            uiProfilButton.FillProfilInfos(profilInfos);

            this._listButtonProfil.Add(uiProfilButton);

            RectTransform tmpTransform = tmpObjInstantiate.GetComponent<RectTransform>();
            if (tmpTransform)
            {
                float fPosBegin = templateProfilButton.GetComponent<RectTransform>().anchoredPosition3D.y;
                float fButtonHeight = templateProfilButton.GetComponent<RectTransform>().sizeDelta.y;
                // Buttons stack downward from the template's position. For example, with the
                // template at y -50, height 100, spacing 20 and index 2: -50 - 120*2 = -290.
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
            // Destroy takes effect at the end of the frame, but the list is cleared right away, so
            // the new buttons are indexed from 0.
            Destroy(_listButtonProfil[indexProfilButton].gameObject);
        }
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

                // Buttons are created in profile order, so a button's list index equals its
                // profile index. ChangeProfil and _UpdateSelectedProfil rely on this.
                this._CreateProfilButton(indexProfil, profilInfo);
            }

            // create NEW button
            if (AppController.appController.managerProfil.CanAddNewProfil())
            {
                // The extra button after the real profiles is the "new" slot, with index equal to
                // the profile count.
                this._CreateProfilButton(nbProfilInfos, null);
            }
 
            // resize content
            RectTransform tmpRectTransform = templateProfilButton.transform.parent.GetComponentInParent<RectTransform>();
            Vector2 tmpSizeDelta = tmpRectTransform.sizeDelta;
            // One slot is always reserved for the "new" button, even when it is not created. For
            // example, with 3 profiles, height 100, spacing 20 and template y -50: 4*100 + 5*20 +
            // 50*2 = 600.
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
                    // This is the furthest the content can scroll down, or 0 when everything fits
                    // in the view.
                    float maxPosition = Mathf.Max(0, rectTransformContent.sizeDelta.y - scrollRect.GetComponent<RectTransform>().sizeDelta.y);

                    int nCurProfilIndex = AppController.appController.managerProfil.curProfilIndex;
                    if (nCurProfilIndex >= 0)
                    {
                        UIProfilButton profilButton = this._listButtonProfil[nCurProfilIndex];
                        // This is the distance of the current profile's button below the first
                        // one, used as the scroll offset. It is capped so the list is never
                        // scrolled past its end.
                        float position = templateProfilButton.GetComponent<RectTransform>().anchoredPosition.y - profilButton.GetComponent<RectTransform>().anchoredPosition.y;
                        position = Mathf.Min(maxPosition, position);

                        Vector2 anchorPos = rectTransformContent.anchoredPosition;
                        anchorPos.y = position;
                        rectTransformContent.anchoredPosition = anchorPos;
                    }
                }
            }

        }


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
            this._listButtonProfil[indexProfilButton].SetSelectedProfil(indexProfilButton == AppController.appController.managerProfil.curProfilIndex);
        }

        if (personnalInfos)
        {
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
            // Tapping the profile that is already selected opens its edition instead of switching
            // to it.
            if (indexButton == AppController.appController.managerProfil.curProfilIndex)
            {
                _OpenProfilEdition(AppController.appController.managerProfil.GetCurProfilInfos());
            }
            else
            {
                // An index past the real profiles means the "new" button was tapped.
                if (indexButton < AppController.appController.managerProfil.GetNbProfilInfos())
                {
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
                        // When no more profiles can be added, the lite version shows its lock
                        // popup and the full version shows the limit popup.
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

        // This runs even when nothing changed, so the selection mark and the statistics are
        // refreshed.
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
            return this._listButtonProfil.FindIndex(x => x == profilButton);
        }

        return -1;
    }
}

public class UIProfilButton : UnityEngine.MonoBehaviour
{
    public UnityEngine.UI.Image imageSelectProfil;

    public void FillProfilInfos(ManagerProfil.ProfilInfos profilInfos)
    {
        Text textComponent = this.GetComponentInChildren<Text>();
        if (profilInfos != null)
        {
            textComponent.text = profilInfos.userName;
        }
        else
        {
            textComponent.text = AppControllerEduc04.appControllerEduc04.managerLocalization.languageManager.GetTextValue("Profil_New");
            textComponent.color = Color.green;
        }
    }

    public void SetSelectedProfil(bool bSelected)
    {
        if (bSelected)
        {
            this.imageSelectProfil.gameObject.SetActive(true);
            this.imageSelectProfil.SendMessage("GoingIn", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            this.imageSelectProfil.gameObject.SetActive(false);
        }
    }

    public void ButtonSelectProfil()
    {
        ProfilController.profilController.ChangeProfil(this);
    }

}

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

    private ManagerProfil.ProfilInfos _curProfilInfo = null;
    private Button _curButtonValid = null;
    private Button _curButtonCancel = null;

    private void OnEnable()
    {
        // OnEnable hides every action button. Open activates the object before calling FillInfos,
        // so FillInfos then shows only the pair that fits the case.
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

        var profilInfoEduc = profilInfo as ManagerProfilEduc04.ProfilInfosEduc04;

        if (this._curProfilInfo != null)
        {
            if (textProfilName)
            {
                textProfilName.text = this._curProfilInfo.userName;
            }
            if (this.niveau)
            {
                // Once a profile is in free level (LIBRE), the level switch is locked here. Its
                // texts are drawn at two thirds opacity to show that.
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

            this._curButtonValid = this.buttonValid;
            // For an existing profile, the second slot holds the delete button instead of cancel.
            this._curButtonCancel = this.buttonDelete;

            this._curButtonValid.interactable = true;
            if (this._curButtonValid.GetComponentInChildren<BhvInOutAlpha>())
            {
                this._curButtonValid.GetComponentInChildren<BhvInOutAlpha>().GoingInDuration(0.0f);
            }
        }
        else
        {
            if (this.textProfilName)
            {
                this.textProfilName.text = string.Empty;
                // Focus is given to the name field after 2 real seconds, unaffected by timeScale.
                // It happens only if the player has not already focused the field or typed a name.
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

            this._curButtonValid = this.buttonCreate;
            this._curButtonCancel = this.buttonCancel;

            // The create button starts disabled. Update re-enables it as soon as a name is typed.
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
        yield return new WaitForSecondsRealtime(2.0f);
        if (textProfilName && !textProfilName.isFocused && string.IsNullOrEmpty(textProfilName.text))
        {
            textProfilName.ActivateInputField();
        }
    }

    private void _UpdateButtonValid()
    {
        if (this._curButtonValid)
        {
            // Any non-empty text enables the button, including spaces only.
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

    public void ButtonDelete()
    {
        this.popupDeleteConfirmation.Open();
    }

    public void ButtonDeleteConfirm()
    {
        // Deletion happens before OnDelete, so the rebuilt list no longer holds this profile.
        AppController.appController.managerProfil.DeleteProfil(this._curProfilInfo);
        this.OnDelete.Invoke();
        this.Close();
    }

    public void ButtonDeleteCancel()
    {
        // This fires the same rebuild as cancel but leaves the edition open. Only the confirmation
        // popup goes away.
        this.OnCancel.Invoke();
    }

    public void ButtonValid()
    {
        int newProfilIndex = -1;
        if (this._curProfilInfo == null)
        {
            // A new profile is created and added only on validation, so cancelling the creation
            // leaves no profile behind.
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
                // This is true only on a change from normal to free, so the unlock below does not
                // run again when an already-free profile is saved.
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

        // A new profile is made current. Otherwise the edited data is saved directly.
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
            AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.SeeDiscoverIntro();
            AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.SeeLearnInversion();

            // Free level marks every digit from 1 to 10 as discovered, and each table up to that
            // digit as learned, without triggering unlocks. That is 55 operations in total,
            // followed by one save.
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

        // The choice of event sets whether the list scrolls to the current profile.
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

public class UIProfilPersonnalInfos : UnityEngine.MonoBehaviour
{
    public UnityEngine.UI.Text textName;

    public void FillInfos(ManagerProfilEduc04.ProfilInfosEduc04 profilInfos)
    {
        if (textName)
        {
            // A missing profile or an empty name is shown as "-".
            if (profilInfos == null || profilInfos.userName == string.Empty)
            {
                textName.text = "-";
            }
            else
            {
                textName.text = profilInfos.userName;
            }
        }
    }
}


public class UITableOperationStatistics : UnityEngine.MonoBehaviour
{
    public UITextVariable textOperationTitle;
    public UIDrawElementImagesGauge imagesGauge;

    public void SetupTableOperationStatistics(int table, float ratio, Color colorImage, Color colorText)
    {
        if (GetComponentInChildren<UnityEngine.UI.Text>())
        {
            GetComponentInChildren<UnityEngine.UI.Text>().color = colorText;
        }
        if (GetComponent<UnityEngine.UI.Image>())
        {
            GetComponent<UnityEngine.UI.Image>().color = colorImage;
        }
        if (textOperationTitle)
        {
            textOperationTitle.SetVariable(0, table.ToString());
        }
        if (imagesGauge)
        {
            // The gauge is snapped to the ratio rather than animated, since the rows are refilled
            // all at once.
            imagesGauge.ResetToValue(ratio);
            imagesGauge.SetColorToFill(colorImage);
        }
    }
}
