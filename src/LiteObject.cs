using UnityEngine;

public class LiteObject : MonoBehaviour
{

	public bool	activeOnlyInLite = true;

	/// <summary>
	/// When flagged lite-only, hides itself once the full version is owned.
	/// </summary>
	void	OnEnable ()
	{
		if (AppController.appController.managerIAP.IsLite == false && activeOnlyInLite)
		{
			gameObject.SetActive(false);
		}
	}

	// Update is called once per frame
	void	Update ()
	{
		
	}
}
