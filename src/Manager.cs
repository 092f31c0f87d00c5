using UnityEngine;

/// <summary>
/// Base for all managers. Every hook is an empty virtual, so subclasses override only the save and
/// scene events they need. Calling base is harmless.
/// </summary>
public class Manager : MonoBehaviour
{
	/// <summary>
	/// Read SaveDataGeneric and pass the data Needful for this manager
	/// </summary>
	/// <param name="saveDataGeneric">Save data generic.</param>
	public virtual void	ReadSaveDataGeneric (SaveDataGeneric saveDataGeneric)
	{
	}

	/// <summary>
	/// Write the SaveDataGeneric from the data of this manager
	/// </summary>
	/// <param name="saveDataGeneric">Save data generic.</param>
	public virtual void	WriteSaveDataGeneric(SaveDataGeneric saveDataGeneric)
	{
	}

	/// <summary>
	/// Read the SaveDataSpecific and pass the data to this manager then create the manager specific datas
	/// </summary>
	/// <param name="saveDataSpecific">Save data specific.</param>
	public virtual void	ReadSaveDataSpecific(SaveDataSpecific saveDataSpecific)
	{
	}

	/// <summary>
	/// Write in SaveDataSpecific The datas to save
	/// </summary>
	/// <param name="saveDataSpecific">Save data specific.</param>
	public virtual void	WriteSaveDataSpecific(SaveDataSpecific saveDataSpecific)
	{
	}

	/// <summary>
	/// Does nothing by default.
	/// </summary>
	public virtual void	SceneUnloaded()
	{
	}

	public virtual void	SceneLoaded()
	{
	}
}
