/*
 * Opens the inspector-set URL through Application.OpenURL when its button method is called.
 */
using UnityEngine;

public class LaunchURL : MonoBehaviour
{
    public string urlToLaunch;

    public void OpenURL()
    {
        Application.OpenURL(this.urlToLaunch);
    }
}
