using UnityEngine;
using System.Collections.Generic;
using System;

public class ManagerProfil : Manager {
	[System.Serializable]// permet a la serialization du jeu de prendre les champs dans la liste 
	public class ProfilInfos {
		public string userName;								// permet de mettre une valeur par default mais la liste peux etre vide (empty)
		/// <summary>
		/// Only the id constructor sets it, and the parameterless one leaves 0. As an auto-property
		/// backing field it is kept by binary serialization.
		/// </summary>
		public uint id{ get; private set; }
		public ProfilInfos(){
		}
		public ProfilInfos( uint idIn){
			id = idIn;
		}
	}
	
	private List<ProfilInfos> _listProfilInfos = new List<ProfilInfos>();			// collection des différents profil
	/// <summary>
	/// Incremented before use, so the first id is 1 and ids are never reused after a delete. The id
	/// names the profile's save file.
	/// </summary>
	private uint idNextProfilCreated;								// incrément de l'id a attribué a un profil créé
	public uint nbMaxProfil = 5;									// nombre max de profil, augmenté en fonction du succes

	/// <summary>
	/// -1 means no current profile.
	/// </summary>
	public int curProfilIndex{ get; private set; }				// index du profil courant contenu dans la liste listProfilInfos

	public ManagerProfil() {
		curProfilIndex = -1;
	}

	public bool IsCurProfilValid(){				// alias pour connaitre l'etat du profil courant
		return IsProfilIndexValid (curProfilIndex);
	}

	/// <summary>
	/// The index must be under both nbMaxProfil and the list count. A null entry counts as absent.
	/// </summary>
	public bool IsProfilExist( int profileIndex){
		if( IsProfilIndexValid( profileIndex) && profileIndex < GetNbProfilInfos()) {
			if( _listProfilInfos[ profileIndex] != null){
				return true;
			}
		}
		return false;
	}

	private uint ComputeMaxNbProfil(){
		// at least 5 profil
		return nbMaxProfil;
	}

	public bool CanAddNewProfil( ){			// permet de savoir si on peux ajouter un nouveau profil ou pas
		// si on a pas atteind le maximum de profilRecord admissible
		if (_listProfilInfos.Count < ComputeMaxNbProfil()) {
			return true;
		} 
		return false;
	}

	public int GetNbProfilInfos(){			// renvoi le nombre de profil en mémoire
		if (_listProfilInfos != null) {
			return _listProfilInfos.Count;
		}
		return 0;
	}

	public ProfilInfos GetCurProfilInfos() {
		return GetProfilInfos (curProfilIndex);
	}
	public ProfilInfos GetProfilInfos( int profileIndex) {
		// on vérifie que l'on ai bien une liste de info
		if (IsProfilIndexValid (profileIndex) && profileIndex < GetNbProfilInfos()) {
			if (_listProfilInfos [profileIndex] != null) {
				return _listProfilInfos [profileIndex];
			}
		}
		return null;
	}
	/// <summary>
	/// Only builds the profile; AddProfil stores it. The id is used up even if the profile is never
	/// added.
	/// </summary>
	public ProfilInfos CreateProfil(){		// permet de créer un profil
		idNextProfilCreated++;
		return _CreateProfil (idNextProfilCreated);;
	}
	protected virtual ProfilInfos _CreateProfil( uint id){
		return new ProfilInfos(id);
	}

	/// <summary>
	/// Returns the new index, or -1 when profilInfos is null or the list already holds nbMaxProfil
	/// profiles. Writes an empty profile save, then the generic save.
	/// </summary>
	public int AddProfil(ProfilInfos profilInfos){
		// on force la présence d'un id
		if (profilInfos != null && CanAddNewProfil()) {
			_listProfilInfos.Add (profilInfos);				// jout du profil a la liste des profils
			AppController.appController.CreateSpecificSaveData(profilInfos);				// on créé une nouvelle save pour ce profil

			AppController.appController.SaveDataGeneric();				// on marque la liste des profils obtenus, et il seront tous listé des le départ du jeu
			return _listProfilInfos.Count - 1;
		}
		return -1;
	}

	public void DeleteProfil( ProfilInfos profilInfos){
		int profilIndex = _listProfilInfos.IndexOf (profilInfos);
		if (IsProfilIndexValid (profilIndex)) {
			// on efface le strogae du profil
			_listProfilInfos.RemoveAt( profilIndex);
			AppController.appController.managerSave.DeleteSpecificSaveData(profilInfos);
		}
		
		if (profilIndex == curProfilIndex) {
			// Cleared first: after RemoveAt the same index names another profile. Saving here
			// would write the deleted profile's data into that profile's file.
			curProfilIndex = -1;
			// The previous profile becomes current, clamped to the list. Deleting current index 2
			// gives 1. Deleting the only profile gives Min(0, -1) = -1, yet forceChange still
			// saves and reloads.
			_ChangeCurProfil(Math.Min(Math.Max( profilIndex - 1, 0), _listProfilInfos.Count - 1), true);
		} else if (profilIndex >= 0 && profilIndex < curProfilIndex) {
			curProfilIndex--;				// le profil courant recule d'une place dans la liste
		}
	}
	public void ChangeCurProfil( int newProfilIndex ){
		_ChangeCurProfil (newProfilIndex, false);
	}
	/// <summary>
	/// Order matters: save the old profile's data, switch the index, persist it in the generic
	/// save, then reload everything for the new profile.
	/// </summary>
	protected void _ChangeCurProfil( int newProfilIndex, bool forceChange){
		// on casse si nous somme sur le meme profil
		if (newProfilIndex != curProfilIndex || forceChange) {
			// avant de changer de profil on de vérifier si on a bien sauver les data en cours
			// on sauvegarde le profil courant
			if (curProfilIndex >= 0) {				// appel pour sauver obligatoire
				AppController.appController.SaveDataSpecific ();
			}
			// on changer pour définir le nouveau
			curProfilIndex = newProfilIndex;
			// on sauve les données pour garder le profil courant
			AppController.appController.SaveDataGeneric();
			// on appelle le load des data
			AppController.appController.LoadAllData();
		}
	}

	/// <summary>
	/// Checks only against nbMaxProfil, not the list count.
	/// </summary>
	private bool IsProfilIndexValid( int index){
		// el nb max de profil doit etre positif ou null
		if (index >= 0) {
			// index contenu dans les limites
			if (index < ComputeMaxNbProfil() || ComputeMaxNbProfil() < 0) {
				return true;
			}
		}
		return false;
	}

	// Save part
	public override void ReadSaveDataGeneric (SaveDataGeneric saveDataGeneric){
		idNextProfilCreated = saveDataGeneric.idNextProfilCreated;
		curProfilIndex = saveDataGeneric.curProfilIndex;
		_listProfilInfos = saveDataGeneric.listProfilInfos;

		// doit maintenant etre géré a partir du moment ou il y a une liste valide
		if (_listProfilInfos == null || curProfilIndex >= _listProfilInfos.Count) {
			// A saved index past the end of the list, or a missing list, means no current profile.
			curProfilIndex = -1;
		}
	}
	public override void WriteSaveDataGeneric(SaveDataGeneric saveDataGeneric){
		// profil
		saveDataGeneric.curProfilIndex = curProfilIndex;
		saveDataGeneric.listProfilInfos = _listProfilInfos;
		saveDataGeneric.idNextProfilCreated = idNextProfilCreated;
	}

	void Update () {
	}
}
