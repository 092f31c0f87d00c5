/*
 * A life score that, before sliding, aims its lerp at one heart image of the gauge, chosen from
 * the launched value.
 */
using UnityEngine;

using NumberType = System.Int32;

public class BhvScoreLife : BhvScore{

	public UIDrawElementImagesGauge drawElementImagesGauge;

	NumberType _value;
	
	public override void Launch (NumberType value){
		_value = value;
		base.Launch(value);
	}
	
	protected override void StateLerpToTarget(E_FSM_EVENT stateEvent){
		switch(stateEvent){
		case E_FSM_EVENT.FSM_ENTER:
			BhvLerpToTarget bhvLerp = GetComponent<BhvLerpToTarget>();
			if(bhvLerp && drawElementImagesGauge){
				// A positive value targets the heart after the current index, otherwise the
				// current one; clamping keeps it in range, e.g. index 4 of 5 hearts plus one
				// becomes 4, and -1 becomes 0.
				int curHeartsFilledIndex = -1;
				if(_value > 0){
					curHeartsFilledIndex = drawElementImagesGauge.GetCurImageIndex() + 1;
				}else{
					curHeartsFilledIndex = drawElementImagesGauge.GetCurImageIndex();
				}
				curHeartsFilledIndex = Mathf.Min(Mathf.Max(curHeartsFilledIndex, 0), drawElementImagesGauge.arrayImageToFill.Length -1);
				bhvLerp.SetTarget(drawElementImagesGauge.arrayImageToFill[curHeartsFilledIndex].transform);
			}
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			break;
		case E_FSM_EVENT.FSM_EXIT:
			break;
		}
		// Runs after the target is set, so the base ENTER starts the lerp toward that heart.
		base.StateLerpToTarget(stateEvent);
	}
}
