/*
 * Keeps a sub-menu's button, level text and spine gauge in step with the shared list of selected
 * tables held by the Educ04 scene manager. Open hides the button and text, then replays the
 * selection with an old count of 0 and reset on, so a list that already holds tables shows them at
 * once. ButtonTableSwitch toggles one table in that list and passes the count from before the
 * toggle to _UpdateTableSelection. The in or out animations play only when the list crosses
 * between empty and non-empty.
 */
using UnityEngine;

public class SubMenuControllerDefi : SubMenuController
{
    public BhvInOut bhvInOutButton;
    public BhvInOut bhvInOutTextLevel;
    public UIDrawElementAnimationsSpine drawElementAnimationsSpine;

    protected override void Awake()
    {
        base.Awake();
    }

    public override void Open()
    {
        base.Open();
        // Hidden first so that _UpdateTableSelection below brings them back only when the list
        // holds at least one table.
        bhvInOutButton.gameObject.SetActive(false);
        bhvInOutTextLevel.gameObject.SetActive(false);
        _UpdateTableSelection(0, true);
    }

    public override void Close()
    {
        base.Close();
        bhvInOutButton.gameObject.SetActive(false);
        bhvInOutTextLevel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Compares the old count with the current count: going from 0 to non-empty activates and
    /// animates everything in, and going from non-empty to 0 animates out and disables the button
    /// while the objects stay active. The text and gauge are then always refreshed; for example, a
    /// list of 2 with (0, true) shows the button, sets the gauge to 0 and then resets it straight
    /// to 2.
    /// </summary>
    public void _UpdateTableSelection(int oldNbElement, bool reset)
    {
        if (oldNbElement == 0
            && AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection.Count > 0)
        {
            bhvInOutButton.gameObject.SetActive(true);
            bhvInOutTextLevel.gameObject.SetActive(true);
            bhvInOutButton.GoingIn();
            if (bhvInOutButton.GetComponent<UnityEngine.UI.Button>())
            {
                bhvInOutButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
            }
            bhvInOutTextLevel.GoingIn();
            // The gauge starts from 0 before GoingIn, so when reset is false the SetValue below
            // animates it up from empty.
            drawElementAnimationsSpine.ResetToValue(0.0f);
            drawElementAnimationsSpine.gameObject.SetActive(true);
            drawElementAnimationsSpine.SendMessage("GoingIn", SendMessageOptions.DontRequireReceiver);
        }
        else if (oldNbElement > 0
            && AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection.Count == 0)
        {
            bhvInOutButton.GoingOut();
            if (bhvInOutButton.GetComponent<UnityEngine.UI.Button>())
            {
                bhvInOutButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
            }
            bhvInOutTextLevel.GoingOut();
        }
        
        // A count is never negative, so this block runs on every call; with an empty list the text
        // shows "0".
        if (AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection.Count >= 0)
        {
            if (bhvInOutTextLevel.GetComponent<UITextVariable>())
            {
                bhvInOutTextLevel.GetComponent<UITextVariable>().SetVariable(0, AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection.Count.ToString());
            }
            if (drawElementAnimationsSpine)
            {
                if (reset)
                {
                    drawElementAnimationsSpine.ResetToValue(AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection.Count);
                }
                else
                {
                    drawElementAnimationsSpine.SetValue(AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection.Count);
                }
            }
        }
    }

    /// <summary>
    /// Returns true when the table was added and false when it was removed. For example, with {2,
    /// 5} and table 5, the count goes from 2 to 1, no crossing happens and the result is false;
    /// with an empty list and table 3, the list crosses from 0 and the result is true.
    /// </summary>
    public bool ButtonTableSwitch(int table)
    {
        // Read before the toggle so _UpdateTableSelection can detect a crossing to or from empty.
        int oldNbElement = AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection.Count;
        if (AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection.Contains(table))
        {
            AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection.Remove(table);
        }
        else
        {
            AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection.Add(table);
        }

        _UpdateTableSelection(oldNbElement, false);

        return (oldNbElement < AppControllerEduc04.appControllerEduc04.managerSceneEduc04.ListTableSelection.Count);
    }
}
