using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// UI button hooks that forward to the app-wide pause.
/// </summary>
public class Pause : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void DoPause()
    {
        AppController.appController.DoPause();
    }

    public void UnPause()
    {
        AppController.appController.UnPause();
    }
    
}
