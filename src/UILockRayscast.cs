/*
 * Input handler that answers every input-begin query with both bCanBegin and bForceChoose set,
 * then does nothing with the touch that follows.
 */
using UnityEngine;

public class UILockRayscast : MonoBehaviour, IMessageInputHandler
{
    
    public UILockRayscast( )
    {
    }

    //-----------------------------------------------------
    public void OnInputCanBegin(ManagerInput.OnInputCanBegin canBegin)
    {
        // Both flags are set unconditionally, without looking at the touch.
        canBegin.bCanBegin = true;
        canBegin.bForceChoose = true;
    }

    //---------------------------------------------------------
	public void OnInputBegan(InputTouch inputTouch)
	{
		
	}

	//---------------------------------------------------------
	public void OnInputUpdated(InputTouch inputTouch ) 
	{
		
	}

	//---------------------------------------------------------
	public void OnInputEnded(InputTouch inputTouch) 
	{
        
	}
}
