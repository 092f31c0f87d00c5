/*
 * Drives a multiplication question that the player answers by typing on an on-screen keyboard.
 * Each time the keyboard applies its text, ApplyText copies that text onto the answer card, so the
 * card's text always mirrors what was typed. The base question state machine is extended through
 * overridden hooks. They wait for the card and keyboard lerps, read the typed number as the answer
 * and pick the answer card's check-cross. The intro, score, wrong-answer, clear-screen and finish
 * states slide the card and keyboard in and out, lock input, show the correct product and reset or
 * empty them between questions.
 */
using UnityEngine;
using System;

/// <summary>
/// Behavior for the controller of the cards
/// </summary>
public class BhvOperationQuestionKeyboard : BhvOperationQuestion
{

    /// <summary>
    /// Typed input; its curText is both the displayed answer and the value that gets scored.
    /// </summary>
    public UIKeyboard keyboard;
    /// <summary>
    /// Answer card slid in and out; its child TextMesh shows the typed text and its BhvCheckCross
    /// marks the player's answer.
    /// </summary>
    public BhvLerpToTarget lerpCardAnswer;
    /// <summary>
    /// When true, the keyboard stays on screen between questions and is only emptied; this is
    /// ignored on the last question.
    /// </summary>
    public bool doNotClearKeyboard;


    protected BhvOperationQuestionKeyboard()
        : base()
    {
    }

    protected override void Awake()
    {
        base.Awake();

        // Subscribing here means every text the keyboard applies from now on is pushed onto the
        // answer card.
        this.keyboard.handlerApplyText += this.ApplyText;

        // Both objects go through _ResetObject before StateIntro reactivates them and lerps them
        // in.
        this._ResetObject(this.lerpCardAnswer);
        this._ResetObject(this.keyboard);
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Only the answer card's lerp is awaited here; the keyboard's lerp, which starts later, is not
    /// checked.
    /// </summary>
    protected override bool _CheckIntroFinished()
    {
        if (this.lerpCardAnswer != null && this.lerpCardAnswer.IsFinished() == false)
        {
            return false;
        }

        return base._CheckIntroFinished();
    }

    /// <summary>
    /// Waits for the keyboard's slide-out started in StateClearScreen; without a BhvLerpToTarget on
    /// the keyboard, only the base check applies.
    /// </summary>
    protected override bool _ClearScreenFinished()
    {
        if (this.keyboard != null && this.keyboard.GetComponent<BhvLerpToTarget>() != null && this.keyboard.GetComponent<BhvLerpToTarget>().IsFinished() == false)
        {
            return false;
        }

        return base._ClearScreenFinished();
    }


    /// <summary>
    /// The answer counts as filled as soon as the card shows at least one character; otherwise the
    /// base class decides.
    /// </summary>
    protected override bool _CheckAnswerFilled()
    {
        if (this.lerpCardAnswer.GetComponentInChildren<TextMesh>() != null && this.lerpCardAnswer.GetComponentInChildren<TextMesh>().text.Length > 0)
        {
            return true;
        }

        return base._CheckAnswerFilled();
    }


    /// <summary>
    /// Int32.Parse needs curText to hold only an integer within Int32 range, or it throws. For
    /// example, "56" gives 56, and an empty text falls back to the base value.
    /// </summary>
    protected override int _ComputeOperationAnswerValue()
    {
        if (this.keyboard != null && this.keyboard.curText.Length > 0)
        {
            int answerValue = Int32.Parse(this.keyboard.curText);
            return answerValue;
        }

        return base._ComputeOperationAnswerValue();
    }

    /// <summary>
    /// For the player's own answer, the mark goes on the answer card; other cases are left to the
    /// base class.
    /// </summary>
    protected override BhvCheckCross _ComputeBhvCheckCross(bool bPlayerAnswer)
    {
        if (this.lerpCardAnswer != null && bPlayerAnswer)
        {
            return this.lerpCardAnswer.GetComponent<BhvCheckCross>();
        }

        return base._ComputeBhvCheckCross(bPlayerAnswer);
    }

    /// <summary>
    /// Chooses the check-cross transform from the number of typed characters, capped by how many
    /// transforms entry 0 of the check-cross offers. For example, "56" with 3 transforms gives 1,
    /// "120" with 3 gives 2, and "120" with only 2 transforms also gives 1.
    /// </summary>
    protected override int _ComputeCheckCrossTransformId(BhvCheckCross bhvCheckCross)
    {
        int idTransformCheckcross = 0;

        // Compute the 2nd transform in case of number > 10
        if (this.keyboard.curText.Length > 2 && bhvCheckCross.GetNbTransformInDesc(0) > 2)
        {
            idTransformCheckcross = 2;
        }
        else if (this.keyboard.curText.Length > 1 && bhvCheckCross.GetNbTransformInDesc(0) > 1)
        {
            idTransformCheckcross = 1;
        }
        else
        {
            idTransformCheckcross = 0;
        }

        return idTransformCheckcross;
    }

    /// <summary>
    /// Handler for keyboard.handlerApplyText; it overwrites the card text with the whole current
    /// keyboard text.
    /// </summary>
    void ApplyText()
    {
        if (this.lerpCardAnswer.GetComponentInChildren<TextMesh>() != null)
        {
            this.lerpCardAnswer.GetComponentInChildren<TextMesh>().text = this.keyboard.curText;
        }
    }

    #region FSM

    protected override void StateIntro(E_FSM_EVENT stateEvent)
    {
        base.StateIntro(stateEvent);

        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                if (this.lerpCardAnswer != null)
                {
                    // The card is activated before lerping so it becomes visible when it starts to
                    // move.
                    this.lerpCardAnswer.gameObject.SetActive(true);

                    // The card starts after 0.9 s and the keyboard after 1.2 s, so the card always
                    // arrives first.
                    this.lerpCardAnswer.SetDelayBeforeStart(0.9f);
                    this.lerpCardAnswer.LerpToTarget();
                }
                // The keyboard is only shown and made interactable when it carries a
                // BhvLerpToTarget.
                if (this.keyboard != null && this.keyboard.GetComponent<BhvLerpToTarget>() != null)
                {
                    this.keyboard.gameObject.SetActive(true);


                    this.keyboard.GetComponent<BhvLerpToTarget>().SetDelayBeforeStart(1.2f);
                    this.keyboard.GetComponent<BhvLerpToTarget>().LerpToTarget();
                    this.keyboard.SetInteractable(true);
                }

                break;
            case E_FSM_EVENT.FSM_UPDATE:
                break;
            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }

    /// <summary>
    /// Adds nothing to the base state, and the empty cases have no effect; the same holds for the
    /// other overrides that only call base.
    /// </summary>
    protected override void StateCheckAnswerFilled(E_FSM_EVENT stateEvent)
    {
        base.StateCheckAnswerFilled(stateEvent);

        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                break;
            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }

    protected override void StateCheckValidationAnswer(E_FSM_EVENT stateEvent)
    {
        base.StateCheckValidationAnswer(stateEvent);

        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                break;
            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }

    protected override void StateScore(E_FSM_EVENT stateEvent)
    {
        base.StateScore(stateEvent);

        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                if (this.keyboard != null)
                {
                    // Locks input on entering scoring so the answer being scored can no longer
                    // change.
                    this.keyboard.SetInteractable(false);
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                break;
            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }

    protected override void StateWrongAnswerGoodCheck(E_FSM_EVENT stateEvent)
    {
        base.StateWrongAnswerGoodCheck(stateEvent);

        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                break;
            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }

    protected override void StateWrongAnswerGoodPlacement(E_FSM_EVENT stateEvent)
    {
        base.StateWrongAnswerGoodPlacement(stateEvent);

        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:

                if (this.keyboard != null)
                {
                    // Empties the keyboard first so the correct value replaces what the player
                    // typed instead of being appended to it.
                    this.keyboard.DeleteAll();
                }

                // set the expecting result in the keyboard black zone
                if (this.keyboard != null && this._cardQuestionLeft != null && this._cardQuestionRight != null)
                {
                    // The correct product of the two question cards; for example, 7 and 8 give 56,
                    // and "56" is written into the keyboard.
                    int valueOperation = this._cardQuestionLeft.value * this._cardQuestionRight.value;

                    this.keyboard.AddCharacter(valueOperation.ToString());
                }

                // Passing true selects the answer card's check-cross. Any current mark is removed
                // before a new one is shown.
                BhvCheckCross bhvCheckCross = this._ComputeBhvCheckCross(true);
                if (bhvCheckCross)
                {
                    bhvCheckCross.DisappearCheckCross(false);
                    bhvCheckCross.AppearCheckCross(true, 0, 0);
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                break;
            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }

    protected override void StateClearScreen(E_FSM_EVENT stateEvent)
    {
        base.StateClearScreen(stateEvent);

        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                if (this.lerpCardAnswer != null)
                {
                    // On the last question the card slides back to its default position even when
                    // doNotClearAnswerCard is set.
                    if (this.doNotClearAnswerCard == false || ControllerGame.controllerGame.IsLastQuestion())
                    {
                        this.lerpCardAnswer.SetDelayBeforeStart(0.3f);
                        this.lerpCardAnswer.LerpToDefault();
                    }
                }

                if (this.keyboard != null)
                {
                    if (this.doNotClearKeyboard == false || ControllerGame.controllerGame.IsLastQuestion())
                    {
                        if(this.keyboard.GetComponent<BhvLerpToTarget>() != null)
                        {
                            // The keyboard leaves at once while the card waits 0.3 s;
                            // _ClearScreenFinished waits for this keyboard lerp.
                            this.keyboard.GetComponent<BhvLerpToTarget>().SetDelayBeforeStart(0f);
                            this.keyboard.GetComponent<BhvLerpToTarget>().LerpToDefault();
                        }
                    }
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                break;
            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }

    protected override void StateFinish(E_FSM_EVENT stateEvent)
    {
        base.StateFinish(stateEvent);

        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                // Either fully resets the card or, when it must stay on screen, only empties it.
                // The last question always takes the full reset.
                if (this.doNotClearAnswerCard == false || ControllerGame.controllerGame.IsLastQuestion())
                {
                    this._ResetObject(this.lerpCardAnswer);
                }
                else
                {
                    // clear the text
                    if (this.lerpCardAnswer.GetComponent<UnityEngine.UI.Text>())
                    {
                        // This clears a UnityEngine.UI.Text on the card object itself, not the
                        // child TextMesh written by ApplyText.
                        this.lerpCardAnswer.GetComponent<UnityEngine.UI.Text>().text = string.Empty;
                    }

                    // uncheck the card
                    if (this.lerpCardAnswer.GetComponent<BhvCheckCross>() != null)
                    {
                        this.lerpCardAnswer.GetComponent<BhvCheckCross>().RestoreDefault();
                    }
                }

                // Same rule for the keyboard: a full reset, or only DeleteAll when it stays on
                // screen between questions.
                if (this.doNotClearKeyboard == false || ControllerGame.controllerGame.IsLastQuestion())
                {
                    this._ResetObject(this.keyboard);
                }
                else if (this.keyboard.GetComponent<UIKeyboard>() != null)
                {
                    this.keyboard.GetComponent<UIKeyboard>().DeleteAll();
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                break;
            case E_FSM_EVENT.FSM_EXIT:
                break;
        }
    }

    #endregion FSM
}
