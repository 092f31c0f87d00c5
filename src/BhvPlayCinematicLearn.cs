/*
 * Sets the Spine animation names for a learn cutscene: a fixed stand animation, and a cinematic
 * animation named "animation_" plus the active scene name, set before the base Awake runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using CinemaDirector;

using Spine;
using Spine.Unity;

[ExecuteInEditMode]
public class BhvPlayCinematicLearn : BhvPlayCinematic
{
  BhvPlayCinematicLearn()
  {
    spineAnimationStand = "animation_Stand";    
  }

  protected override void Awake()
  {
    spineAnimationCinematic = "animation_" + SceneManager.GetActiveScene().name;

    base.Awake();
  }

  protected override void OnEnable()
  {
    base.OnEnable();

  }
}
