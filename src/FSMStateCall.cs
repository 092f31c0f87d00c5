/// <summary>
/// A state handler: FSM calls it with the event of its state.
/// </summary>
public delegate void FSMStateCall(E_FSM_EVENT stateEvent);
