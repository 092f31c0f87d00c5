/*
 * Maps animation names to suffixes. The lookup scans the array in order, skips null entries and
 * returns the first match's suffix, or an empty string when the array is null or nothing matches.
 */
using UnityEngine;

using Spine;
using Spine.Unity;

[ExecuteInEditMode]
public class LearnAnimNameSuffixe : MonoBehaviour
{
  #region Custom Types
  [System.Serializable]
  public class AnimationNameAndSuffixe
  {
    public string             animationName = "animation_";
    public string             suffixe = "bis";
  };
  #endregion

  #region Public Members
  public AnimationNameAndSuffixe[]  arrayAnimationNameAndSuffixe = null;
  #endregion

  #region Monobehaviour
  public string FindSuffixeForAnimationName(string animationName)
  {
    if (arrayAnimationNameAndSuffixe != null)
    {
      for (int iIndexAnimation = 0; iIndexAnimation < arrayAnimationNameAndSuffixe.Length; ++iIndexAnimation)
      {
        if (arrayAnimationNameAndSuffixe[iIndexAnimation] != null 
        &&  arrayAnimationNameAndSuffixe[iIndexAnimation].animationName == animationName)
        {
          return arrayAnimationNameAndSuffixe[iIndexAnimation].suffixe;
        }
      }
    }

    return string.Empty;
  }

  /// <summary>
  /// With no array assigned, a one-slot array is created; its slot is null, and the lookup skips
  /// it.
  /// </summary>
  void Awake()
  {
    if ( arrayAnimationNameAndSuffixe == null )
    {
      arrayAnimationNameAndSuffixe = new LearnAnimNameSuffixe.AnimationNameAndSuffixe[1];
    }
  }
  #endregion
}
