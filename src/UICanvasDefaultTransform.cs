/*
 * Forces every canvas to update when this object awakes, or whenever ForceUpdateCanvases is
 * called.
 */
using UnityEngine;

public class UICanvasDefaultTransform : MonoBehaviour 
{
	#region Unity
	void Awake()
	{
		ForceUpdateCanvases();
	}
	
	void Update()
	{
		
	}
	#endregion

	public void ForceUpdateCanvases()
	{
		Canvas.ForceUpdateCanvases();
	}
}
