/// <summary>
/// The events an FSM sends to the handler of its current state.
/// </summary>
public enum E_FSM_EVENT
{
	FSM_ENTER,
	FSM_UPDATE,
	FSM_UPDATE_FIXED,
	FSM_EXIT,
}
