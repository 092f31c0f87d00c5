using UnityEngine;
using System;

/// <summary>
/// Saves of Educ04: the per-profile data is a SaveDataSpecificEduc04.
/// </summary>
public class ManagerSaveEduc04 : ManagerSave {

	protected override int GetVersionSaveSpecific() {
		return 0;
	}

	protected override Type GetTypeVersionSaveSpecific() {
		return typeof(SaveDataSpecificEduc04);
	}

	protected override SaveDataSpecific _CreateDataSpecific() {
		return new SaveDataSpecificEduc04();
	}
}
