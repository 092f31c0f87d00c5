/// <summary>
/// Bhv.idBhv values that tell apart several behaviours of one type on the same object.
/// </summary>
public enum E_MAIN_BEHAVIOR_ID
{
	TARGET_POSITION = 0,
	TURN = 1,
}
