/*
 * Serializable save record that holds only a version number, zero by default.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveDataSpecific
{
	public int version;

	public SaveDataSpecific()
	{
	}
}
