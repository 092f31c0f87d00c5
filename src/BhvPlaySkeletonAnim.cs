/*
 * Switches the SkeletonAnimation on the same object to a named animation, but only in play mode
 * and only after Awake has cached that component.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

[ExecuteInEditMode]
public class BhvPlaySkeletonAnim : MonoBehaviour 
{
    private SkeletonAnimation cptSkeletonAnimation;

    public string animName = string.Empty;

    void Awake ()
    {
        cptSkeletonAnimation = GetComponent<SkeletonAnimation>();
    }

    public void PlaySpineAnimation(string animName)
    {
        if (Application.isPlaying && cptSkeletonAnimation)
        {
            cptSkeletonAnimation.AnimationName = animName;
        }
    }
}
