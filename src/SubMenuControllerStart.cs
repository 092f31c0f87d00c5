/*
 * When the start sub-menu opens, it shows one of two buttons: play if the current profile is
 * valid, otherwise create-profile. The shown button fades in through its BhvInOutAlpha and the
 * other is deactivated. Either field may be left unassigned.
 */
using UnityEngine;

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
