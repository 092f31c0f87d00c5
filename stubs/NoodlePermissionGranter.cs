// Stand-in for the NoodlePermissionGranter Android runtime-permission plugin: called members only. An Android
// service stand-in: the user's answer to a request is the static setting grantAnswer (a test sets it); the answer
// comes on a later frame through PermissionRequestCallback.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NoodlePermissionGranter
{
	public enum NoodleAndroidPermission { WRITE_EXTERNAL_STORAGE }

	/// <summary>Raised with the user's answer, on a later frame after GrantPermission.</summary>
	public static event Action<bool> PermissionRequestCallback;

	/// <summary>Setting: what the user answers to the next request.</summary>
	public static bool grantAnswer = true;

	/// <summary>State (settable): the permissions granted so far, and those refused at least once.</summary>
	public static HashSet<NoodleAndroidPermission> grantedPermissions = new HashSet<NoodleAndroidPermission>();
	public static HashSet<NoodleAndroidPermission> refusedPermissions = new HashSet<NoodleAndroidPermission>();

	/// <summary>Recorded: the package whose settings page StartWriteSettings opened last.</summary>
	public static string writeSettingsPackage;

	public static bool IsGrantedPermission(NoodleAndroidPermission permission)
	{
		return grantedPermissions.Contains(permission);
	}

	public static void GrantPermission(NoodleAndroidPermission permission)
	{
		bool answer = grantAnswer;
		UnityEngine.Purchasing.LaterFrame.Run(() =>
		{
			if (answer)
				grantedPermissions.Add(permission);
			else
				refusedPermissions.Add(permission);
			if (PermissionRequestCallback != null)
				PermissionRequestCallback(answer);
		});
	}

	/// <summary>True once the permission was refused, as Android answers before "don't ask again".</summary>
	public static bool ShouldShowRequestPermissionRationale(NoodleAndroidPermission permission)
	{
		return refusedPermissions.Contains(permission);
	}

	public static void StartWriteSettings(string packageName)
	{
		writeSettingsPackage = packageName;
	}
}
