/*
 * Turns a drawn gauge value into a row of images that appear and disappear as the value rises and
 * falls. The base UIDrawElement calls _ApplyDrawValue with the previous and the new drawn value.
 * Each image owns an equal slice of maxGaugeValue and switches when the value crosses the middle
 * of its slice. On a rise, newly covered images start their BhvInOut enter transitions and already
 * covered ones snap to the finished in state; on a fall, images play or snap their exit, and
 * images with no BhvInOut are simply deactivated.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDrawElementImagesGauge : UIDrawElement
{
	/// <summary>
	/// Ordered from the lowest slice to the highest, so the array order decides which image lights
	/// first. Every entry must be assigned, since each one is used without a null check.
	/// </summary>
	public Image[] arrayImageToFill;

    /// <summary>
    /// Value at which the gauge is full. Both the index and the slice computations divide by it, so
    /// it must not be zero.
    /// </summary>
    public float maxGaugeValue = 1.0f;

    #region Public_Interface

    /// <summary>
    /// Recolours every image, whether it is active or not.
    /// </summary>
    public void SetColorToFill(Color color)
    {
        for (int i = 0; i < arrayImageToFill.Length; ++i)
        {
	       arrayImageToFill[i].color = color;
        }

	}

    public int GetCurImageIndex()
    {
        // Maps the base class's _curTargetValue through ComputeImageIndexFromValue.
        return ComputeImageIndexFromValue(_curTargetValue);
    }

    public int ComputeImageIndexFromValue(float value)
    {
        // Scales the value onto 0..Length-1 and truncates. Example: with 5 images and a max of 1,
        // a value of 0.6 gives 4*0.6 = 2.4, so index 2, and a full gauge gives 4. Values outside
        // 0..max are not clamped.
        int index = (int)((arrayImageToFill.Length - 1) * value / maxGaugeValue);
        return index;
    }

    override protected void _ApplyDrawValue(float oldDrawValue, float curDrawValue)
    {
        base._ApplyDrawValue(oldDrawValue, curDrawValue);

        // With no images there is nothing to update, and the per-image slice would divide by zero.
        if (arrayImageToFill.Length > 0)
        {
            float maxValuePerImage = maxGaugeValue / arrayImageToFill.Length;
        
            for (int i = 0; i < arrayImageToFill.Length; ++i)
            {
                // The threshold sits at the middle of the image's slice. Example: 4 images with a
                // max of 1 have 0.25-wide slices and thresholds 0.125, 0.375, 0.625 and 0.875.
                float curImageMaxValue = i * maxValuePerImage + maxValuePerImage * 0.5f;

                // Equal old and new values take this branch, which re-applies the current state
                // without starting any new transition.
                if (oldDrawValue <= curDrawValue)
                {
                    if (curImageMaxValue < oldDrawValue) //Element already in
                    {
                        // The image was already shown before this change, so any BhvInOut that is
                        // neither in nor entering jumps straight to its finished in state and does
                        // not replay the animation.
                        if( !arrayImageToFill[i].gameObject.activeSelf )
                            arrayImageToFill[i].gameObject.SetActive(true);

                        BhvInOut[] arrayBhvIn = arrayImageToFill[i].GetComponents<BhvInOut>();
                        for(int j=0; j<arrayBhvIn.Length; ++j)
                        {
                            if( !arrayBhvIn[j].IsIn() && !arrayBhvIn[j].IsGoingIn() )
                                arrayBhvIn[j].GoingInFinished();
                        }
                    }
                    else if (curImageMaxValue >= oldDrawValue && curImageMaxValue < curDrawValue) //New element inside
                    {
                        // The threshold was crossed between the old and new value. The object is
                        // activated, and the enter transition starts on each BhvInOut not already
                        // in or entering. With the thresholds above, going from 0.3 to 0.7 starts
                        // images 1 and 2.
                        if( !arrayImageToFill[i].gameObject.activeSelf )
                            arrayImageToFill[i].gameObject.SetActive(true);

                        BhvInOut[] arrayBhvIn = arrayImageToFill[i].GetComponents<BhvInOut>();
                        for(int j=0; j<arrayBhvIn.Length; ++j)
                        {
                            if( !arrayBhvIn[j].IsIn() && !arrayBhvIn[j].IsGoingIn() )
                                arrayBhvIn[j].GoingIn();
                        }
                    }
                    else if( arrayImageToFill[i].gameObject.activeSelf )
                    {
                        // The threshold is at or above the new value, so the image lies beyond the
                        // gauge and is hidden without any transition.
                        arrayImageToFill[i].gameObject.SetActive(false);
                    }
                }
                else if (oldDrawValue > curDrawValue ) //New element outside
                {
                    // The threshold was passed on the way down (new < threshold <= old). The exit
                    // transition starts, or the object is deactivated at once if it has no
                    // BhvInOut. Going from 0.7 to 0.3 exits images 1 and 2.
                    if (curImageMaxValue <= oldDrawValue && curImageMaxValue > curDrawValue)
                    {
                        BhvInOut[] arrayBhvOut = arrayImageToFill[i].GetComponents<BhvInOut>();
                        if (arrayBhvOut.Length > 0)
                        {
                            for (int j = 0; j < arrayBhvOut.Length; ++j)
                            {
                                if (!arrayBhvOut[j].IsOut() && !arrayBhvOut[j].IsGoingOut())
                                    arrayBhvOut[j].GoingOut();
                            }
                        }
                        else
                        {
                            arrayImageToFill[i].gameObject.SetActive(false);
                        }
                    }
                    else if (curImageMaxValue > oldDrawValue)
                    {
                        // The threshold is above the old value, so the image should already be out
                        // and its BhvInOut snap to the finished out state. While falling, images
                        // whose threshold is at or below the new value are left untouched.
                        BhvInOut[] arrayBhvOut = arrayImageToFill[i].GetComponents<BhvInOut>();
                        if(arrayBhvOut.Length > 0)
                        {
                            for (int j = 0; j < arrayBhvOut.Length; ++j)
                            {
                                if (!arrayBhvOut[j].IsOut() && !arrayBhvOut[j].IsGoingOut())
                                    arrayBhvOut[j].GoingOutFinished();
                            }
                        }
                        else
                        {
                            arrayImageToFill[i].gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    #endregion
    #region Private_Methods

    #endregion
    #region Callbacks

    #endregion
}
