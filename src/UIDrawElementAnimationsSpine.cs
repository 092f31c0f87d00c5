using UnityEngine;

using Spine.Unity;

/// <summary>
/// Shows the drawn value as a Spine animation. The value, truncated to an int, indexes
/// arrayAnimationsName, and effects for that index play when the integer rises or falls.
/// </summary>
public class UIDrawElementAnimationsSpine : UIDrawElement
{
    public SkeletonAnimation skeletonAnimation;

    public string[] arrayAnimationsName;
    public PlayFx[] arrayPlayFxIncrease;
    public PlayFx[] arrayPlayFxDecrease;
    public float mixAnimationTime = 0.05f;

    protected override void OnEnable()
    {
        base.OnEnable();
        if (skeletonAnimation != null && 0 < arrayAnimationsName.Length)
        {
            // Runs after base.OnEnable, whose reset has already applied a name, and only when
            // animation names are configured.
            skeletonAnimation.AnimationName = string.Empty;
        }
    }

    protected override void _ApplyDrawValue(float oldDrawValue, float curDrawValue)
    {
        base._ApplyDrawValue(oldDrawValue, curDrawValue);
        // The cast truncates toward zero, so 2.7 selects index 2.
        int iValue = (int)(curDrawValue);

        if (skeletonAnimation != null && iValue < arrayAnimationsName.Length)
        {
            if (skeletonAnimation.AnimationState != null &&
                skeletonAnimation.AnimationState.Data != null)
            {
                // defaultMix is set before the name changes, so the switch blends over
                // mixAnimationTime.
                skeletonAnimation.AnimationState.Data.defaultMix = mixAnimationTime;
            }
            skeletonAnimation.AnimationName = arrayAnimationsName[iValue];
        }
    }

    protected override void _UpdateFx(float oldDrawValue, float curDrawValue)
    {
        base._UpdateFx(oldDrawValue, curDrawValue);
        int iOldValue = (int)(oldDrawValue);
        int iValue = (int)(curDrawValue);
        // Effects are keyed by the new integer value. Going from 1.9 to 2.1 plays
        // arrayPlayFxIncrease[2], while going from 2.1 to 2.9 plays nothing because the integer
        // does not change.
        if (iValue < arrayPlayFxIncrease.Length &&
            iOldValue < iValue)
        {
            if (arrayPlayFxIncrease[iValue].IsPlaying() == false)
            {
                arrayPlayFxIncrease[iValue].Play();
            }
        }

        if (iValue < arrayPlayFxDecrease.Length &&
            iOldValue > iValue)
        {
            if (arrayPlayFxDecrease[iValue].IsPlaying() == false)
            {
                arrayPlayFxDecrease[iValue].Play();
            }
        }
    }
}
