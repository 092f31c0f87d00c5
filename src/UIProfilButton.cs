/*
 * A profile list entry: it fills its text with the profile's user name, or a localized
 * "Profil_New" text in green for null. It shows or hides a selection image and passes clicks to
 * ProfilController.ChangeProfil with itself.
 */
using UnityEngine;
using UnityEngine.UI;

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
            // Only the null case sets the color; a named profile keeps whatever color the text
            // has.
            textComponent.color = Color.green;
        }
    }

    public void SetSelectedProfil(bool bSelected)
    {
        if (bSelected)
        {
            this.imageSelectProfil.gameObject.SetActive(true);
            // DontRequireReceiver keeps the message silent when nothing on the image handles
            // GoingIn.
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
