using UnityEngine;

public class BroadcastMessage : MonoBehaviour
{
	public BroadcastMessage()
	{
	}

	/// <summary>
	/// The root is skipped so its own handlers do not call this again. Each object below the root
	/// receives the message once.
	/// </summary>
	private void _BroadCastMessage(string functionName, object parameter)
	{
		Transform[] componentsInChildren = base.gameObject.GetComponentsInChildren<Transform>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			Transform child = componentsInChildren[i];
			if (child != base.transform)
			{
				child.gameObject.SendMessage(functionName, parameter, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	private void GoingIn()
	{
		this._BroadCastMessage("GoingIn", null);
	}

	private void GoingOut()
	{
		this._BroadCastMessage("GoingOut", null);
	}

	private void GoingInDuration(float value)
	{
		this._BroadCastMessage("GoingInDuration", value);
	}

	private void GoingOutDuration(float value)
	{
		this._BroadCastMessage("GoingOutDuration", value);
	}
}
