/*
 * Forwards the two UI button presses to the BhvLearnController held in learnController.
 */
using UnityEngine;

using System;  // Error.

using SmartLocalization;

public class UIEndLearn : MonoBehaviour
{
  #region Public
  public void ButtonGotoQuizz()
  {
    BhvLearnController.learnController.GotoQuizz();
  }
  public void ButtonRestartCinematic()
  {
    BhvLearnController.learnController.RestartCinematic();
  }
  #endregion
}
