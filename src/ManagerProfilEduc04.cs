using UnityEngine;
using System;

/// <summary>
/// Profiles of Educ04: each one also holds its level (niveau).
/// </summary>
public class ManagerProfilEduc04 : ManagerProfil {
	[System.Serializable]
	public class ProfilInfosEduc04 : ManagerProfil.ProfilInfos {
		public enum E_NIVEAU {
			NORMAL,				// 0: Normal
			LIBRE,				// 1: Libre
		}

		public E_NIVEAU niveau = E_NIVEAU.NORMAL;

		public ProfilInfosEduc04(){
		}
		public ProfilInfosEduc04( uint idIn) : base(idIn){
		}
	}

	/// <summary>
	/// Null while no valid profile is current.
	/// </summary>
	public ProfilInfosEduc04 GetCurProfilInfosEduc04() {
		return GetCurProfilInfos() as ProfilInfosEduc04;
	}

	protected override ProfilInfos _CreateProfil( uint id){
		return new ProfilInfosEduc04(id);
	}
}
