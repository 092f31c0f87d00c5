/*
 * Checks FSM ordering: entering, updating and exiting states, when requests made at different
 * times take effect, and the time counted in the current state. The fixture declares states 0, 1
 * and 2, whose handlers log "state:event" into m_Calls, so each test compares that log with the
 * order it expects.
 */
using System.Collections.Generic;
using Xunit;

/// <summary>The state machine every screen and behaviour runs on (FSM.cs).</summary>
public class FsmTests
{
	readonly List<string> m_Calls = new List<string>();
	readonly FSM m_Fsm = new FSM();

	public FsmTests()
	{
		for (int i = 0; i < 3; i++)
		{
			// A copy for each pass: the lambda would otherwise capture the shared loop variable
			// and log 3 for every state.
			int id = i;
			m_Fsm.DeclareState(id, e => m_Calls.Add(id + ":" + e));
		}
	}

	[Fact]
	public void SwitchingStateExitsTheOldOneThenEntersTheNewOne()
	{
		m_Fsm.SetRequestedState(0);
		m_Fsm.SetRequestedState(1);

		// The first request enters at once with no Update call; the second exits 0 before it
		// enters 1.
		Assert.Equal(new[] { "0:FSM_ENTER", "0:FSM_EXIT", "1:FSM_ENTER" }, m_Calls);
		Assert.Equal(0, m_Fsm.GetPreviousState());
	}

	[Fact]
	public void ARequestMadeDuringAnUpdateIsAppliedAtItsEnd()
	{
		var fsm = new FSM();
		fsm.DeclareState(0, e => { m_Calls.Add("0:" + e); if (e == E_FSM_EVENT.FSM_UPDATE) fsm.SetRequestedState(1); });
		fsm.DeclareState(1, e => m_Calls.Add("1:" + e));
		fsm.SetRequestedState(0);

		fsm.Update(0.1f);

		Assert.Equal(new[] { "0:FSM_ENTER", "0:FSM_UPDATE", "0:FSM_EXIT", "1:FSM_ENTER" }, m_Calls);
		Assert.Equal(1, fsm.GetState());
	}

	[Fact]
	public void AForcedRequestReentersTheSameStateAndRestartsItsTime()
	{
		m_Fsm.SetRequestedState(2);
		m_Fsm.Update(0.5f);
		m_Fsm.Update(0.25f);
		Assert.Equal(0.75f, m_Fsm.GetTimeElapsedInCurState(), 3);

		m_Fsm.SetRequestedState(2);
		// Requesting the current state without force changes nothing: the time stays 0.5 + 0.25 =
		// 0.75.
		Assert.Equal(0.75f, m_Fsm.GetTimeElapsedInCurState(), 3);
		m_Fsm.SetRequestedState(2, true);

		Assert.Equal(0f, m_Fsm.GetTimeElapsedInCurState());
		Assert.Equal(new[] { "2:FSM_ENTER", "2:FSM_UPDATE", "2:FSM_UPDATE", "2:FSM_EXIT", "2:FSM_ENTER" }, m_Calls);
	}

	[Fact]
	public void StopExitsTheCurrentStateAndNextUpdateRequestsWaitForTheUpdate()
	{
		m_Fsm.SetRequestedState(0);
		m_Fsm.SetRequestedStateNextUpdate(1);
		Assert.Equal(0, m_Fsm.GetState());
		// Update applies the next-update request, even an Update of zero seconds.
		m_Fsm.Update(0f);
		Assert.Equal(1, m_Fsm.GetState());

		m_Fsm.Stop();

		Assert.Equal(FSM.stateInvalid, m_Fsm.GetState());
		Assert.Equal("1:FSM_EXIT", m_Calls[m_Calls.Count - 1]);
	}
}
