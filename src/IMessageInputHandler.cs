/// <summary>
/// The messages ManagerInput sends, by name, to the object under a touch.
/// </summary>
public interface IMessageInputHandler
{
	void OnInputCanBegin(ManagerInput.OnInputCanBegin canBegin);
	void OnInputBegan(InputTouch inputTouch);
	void OnInputUpdated(InputTouch inputTouch);
	void OnInputEnded(InputTouch inputTouch);
}
