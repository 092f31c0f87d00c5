/*
 * Serializable save record for app-wide settings and profiles. OptionalField lets older serialized
 * data that lacks these fields still load. A freshly constructed record is lite and has no
 * selected profile (-1).
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class SaveDataGeneric
{
	public int version;

	[OptionalField]
	public bool isLite;

	[OptionalField]
	public string language;

	[OptionalField]
	public int curProfilIndex;

	[OptionalField]
	public uint idNextProfilCreated;

	[OptionalField]
	public List<ManagerProfil.ProfilInfos> listProfilInfos;

	[OptionalField]
	public bool registerNotificationsDone;

	[OptionalField]
	public bool seePopupExplain;

	public SaveDataGeneric()
	{
		this.version = 0;
		this.isLite = true;
		this.language = string.Empty;
		this.curProfilIndex = -1;
	}
}
