/*
 * Shows a profile's user name in textName, or "-" when the profile is null or its name equals
 * string.Empty, and does nothing without textName.
 */
using UnityEngine;

public class UIProfilPersonnalInfos : UnityEngine.MonoBehaviour
{
    public UnityEngine.UI.Text textName;

    public void FillInfos(ManagerProfilEduc04.ProfilInfosEduc04 profilInfos)
    {
        if (textName)
        {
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
