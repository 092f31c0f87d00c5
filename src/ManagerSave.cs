/*
 * Persists the app's data under the persistent data path in two parts. Generic data, shared by all
 * profiles, is written with BinaryFormatter, and the current profile's data is written as XML.
 * Saving asks AppController to fill a fresh data object and then writes it; loading reads the file
 * and hands the object back to AppController. Files sit in a folder named after the save version,
 * and subclasses supply the specific version, its XML type and the object to create. Awake loads
 * everything as soon as the component wakes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using System.Xml.Serialization;
using System;

public abstract class ManagerSave : Manager {
	private string saveGenericFileName = "SaveGeneric";
	private string saveSpecificFileName = "SaveSpecific";
	private string fileExtension = "sav";

	/// <summary>
	/// Saves run synchronously, so this only blocks a save started while another is still writing,
	/// for example from inside a WriteSaveData hook; such a nested call returns without saving.
	/// </summary>
	private bool bProcessingSave;				// indique si on est en train de sauver pour ne pas refaire une sauvegarde alors qu'elle n'est pas finie
	
	/// <summary>
	/// Passed to every XmlSerializer as extra types so that derived objects inside the specific
	/// data can be written and read back.
	/// </summary>
	private List<Type> _listExtraType = new List<Type>();		// liste des extra type a sauvegarder...

	protected ManagerSave () {
	}

	// Use this for initialization
	void Awake () {
		// on fait le load des données
		if (AppController.appController != null) {
			// Needs AppController to be set up before this Awake runs, hence the warning about
			// script order.
			AppController.appController.LoadAllData ();
		} else {
			Debug.Log("Verify the order of the scripts in the Unity setting");
		}
	}

	// Update is called once per frame
	void Update () {
	}

	public void LoadAllData(){				// Load de tous les type de données
		LoadDataGeneric ();
		LoadDataSpecific ();
	}

	public void LoadDataGeneric() {
		// A missing file yields null and leaves the current generic state unchanged.
		SaveDataGeneric saveData = _ReadDataInFileBinary(_ComputeSavePathGeneric() + _ComputeGenericSaveFileName()) as SaveDataGeneric;		// on charge les sauvegardes generics
		if (saveData != null) {
			AppController.appController.ReadSaveDataGeneric (saveData);
		}
	}

	// need to be reload by child classes
	public virtual void LoadDataSpecific(){
		SaveDataSpecific saveData = null;
		// Without a valid current profile, no specific data is read.
		if (AppController.appController.managerProfil.IsCurProfilValid()) {
			saveData = _ReadDataInFileSpecific(AppController.appController.managerProfil.GetCurProfilInfos());	// sauvegarde de data
		}
		if (saveData != null) {
			AppController.appController.ReadSaveDataSpecific (saveData);
		}
	}
	
	public void SaveAllData(){				// on sauve en même temps les data générique et spécifique
		// Each call sets and clears the flag itself, so the second call is not blocked by the
		// first.
		SaveDataGeneric ();
		SaveDataSpecific ();
	}

	public void SaveDataGeneric(){
		if (!bProcessingSave) {
			bProcessingSave = true;
			// A fresh object is filled through AppController before it is written.
			SaveDataGeneric saveData = new SaveDataGeneric();
			AppController.appController.WriteSaveDataGeneric (saveData);
			_WriteDataInFileBinary( _ComputeSavePathGeneric(), _ComputeGenericSaveFileName(), saveData);
			bProcessingSave = false;
		}
	}
	
	public void SaveDataSpecific(){
		if (!bProcessingSave) {
			bProcessingSave = true;
			SaveDataSpecific saveData = null;
			if (AppController.appController.managerProfil.IsCurProfilValid()) {
				saveData = _CreateDataSpecific();
				AppController.appController.WriteSaveDataSpecific (saveData);
				// The file name includes the profile id, so profile 3 writes SaveSpecific3.sav in
				// the specific version folder.
				_WriteDataInFileXml( _ComputeSavePathSpecific(), _ComputeSpecificSaveFileName(AppController.appController.managerProfil.GetCurProfilInfos()), saveData, GetTypeVersionSaveSpecific());
			}
			bProcessingSave = false;
		}
	}

	public void CreateSpecificSaveData(ManagerProfil.ProfilInfos profilInfos){				// fonction pour sauver des data vide pour le nouveau profil
		// Writes a freshly created specific object for the new profile without reading any state
		// from the managers.
		SaveDataSpecific saveData = _CreateDataSpecific();
		_WriteDataInFileXml( _ComputeSavePathSpecific(), _ComputeSpecificSaveFileName(profilInfos), saveData, GetTypeVersionSaveSpecific());
	}
	public void ResetSpecificSaveData(){				// zero le profil courant, sert a supprimer la donnée du param a load
		SaveDataSpecific saveData = _CreateDataSpecific();
		// Only loads the fresh object into memory; the file on disk is not touched.
		AppController.appController.ReadSaveDataSpecific(saveData);
	}
	public void DeleteSpecificSaveData(ManagerProfil.ProfilInfos profilInfos){
		_DeleteFile( _ComputeSavePathSpecific()+_ComputeSpecificSaveFileName(profilInfos));
	}

	// part Serialisation
	public void AddSaveExtraType( Type type){
		_listExtraType.Add (type);
	}

	// part File
	// méthodes valides pour tous les types de sauvegarde
	private string _ComputeSavePathGeneric(){
		// With the default version 0, the generic file is persistentDataPath/0/SaveGeneric.sav.
		return Application.persistentDataPath + "/" + GetVersionSaveGeneric () + "/";
	}
	protected virtual int GetVersionSaveGeneric() {
		return 0;
	}
	private string _ComputeSavePathSpecific(){
		return Application.persistentDataPath + "/" + GetVersionSaveSpecific() + "/";
	}
	protected abstract int GetVersionSaveSpecific();

	private string _ComputeGenericSaveFileName(){
		return saveGenericFileName + "." + fileExtension; 
	}
	protected string _ComputeSpecificSaveFileName(ManagerProfil.ProfilInfos profilInfos){
		// Using the profile id rather than its list index keeps file names stable when profiles
		// are deleted and indexes shift.
		return saveSpecificFileName + profilInfos.id + "." + fileExtension; 
	}

	// serialisation xml
	protected object _ReadDataInFileXml(string filePath, Type typeofData){
		object result = null;

		if (File.Exists (filePath)) {
			// on récupère la liste des données																						
			XmlSerializer xSerializer = new XmlSerializer (typeofData,  _listExtraType.ToArray());
			FileStream fs = File.Open (filePath, FileMode.Open);
			XmlTextReader reader = new XmlTextReader (fs);
			// External resources referenced by the XML are not resolved, and only significant
			// whitespace is kept.
			reader.XmlResolver = null;
			reader.WhitespaceHandling = WhitespaceHandling.Significant;
			reader.Normalization = true;
			// The finally closes the stream even when Deserialize throws; the exception still
			// reaches the caller.
			try {
				result = xSerializer.Deserialize (reader);
			} finally {
				fs.Close ();
			}
		}
		return result;
	}
	
	private void _WriteDataInFileXml( string directory, string fileName, object saveData, Type typeofData){
		if (!Directory.Exists (directory)) {
			Directory.CreateDirectory (directory);
		}
		
		// serialization des data
		XmlSerializer xSerializer = new XmlSerializer (typeofData, _listExtraType.ToArray());
		// File.Create truncates an existing file, so each save replaces the previous one.
		FileStream fs = File.Create(directory + fileName);
		try {
			xSerializer.Serialize(fs, saveData);
		} finally {
			fs.Close ();
		}
	}

	// serialisation binary
	protected object _ReadDataInFileBinary(string filePath){
		object result = null;
		if (File.Exists (filePath)) {
			BinaryFormatter bf = new BinaryFormatter ();
			// Closed in finally; a deserialization exception still reaches the caller.
			FileStream file = File.Open (filePath, FileMode.Open );
			try {
				result = bf.Deserialize (file);
			} finally {
				file.Close();
			}
		}
		return result;
	}
	private void _WriteDataInFileBinary(string directory, string fileName, object saveData){
		if (!Directory.Exists (directory)) {
			Directory.CreateDirectory (directory);
		}
		
		BinaryFormatter bf = new BinaryFormatter ();
		FileStream file = File.Create (directory + fileName);
		bf.Serialize (file, saveData);
		file.Close ();
	}

	// method for deleting a file
	private void _DeleteFile(string filePath){
		if (File.Exists (filePath)) {
			File.Delete (filePath);
		}
	}
	
	protected virtual SaveDataSpecific _ReadDataInFileSpecific(ManagerProfil.ProfilInfos profilInfos){
		SaveDataSpecific result = null;
		if (profilInfos != null) {
			// A missing file, or an object of another type, gives null.
			result = _ReadDataInFileXml(_ComputeSavePathSpecific()+_ComputeSpecificSaveFileName(profilInfos), GetTypeVersionSaveSpecific()) as SaveDataSpecific;
		}
		return result;
	}
	
	protected abstract Type GetTypeVersionSaveSpecific();
	
	protected virtual System.Type GetTypeVersionSaveGeneric(){
		return typeof(SaveDataGeneric);
	}
	
	/// <summary>
	/// Returns null here; the save, create and reset paths above use whatever a subclass returns
	/// instead.
	/// </summary>
	protected virtual SaveDataSpecific _CreateDataSpecific(){
		return null;
	}
	
	public override void WriteSaveDataGeneric(SaveDataGeneric saveDataGeneric){
		base.WriteSaveDataGeneric(saveDataGeneric);
		// Records the generic version inside the data as well as in the folder it is written to.
		saveDataGeneric.version = GetVersionSaveGeneric ();
	}
	
	public override void WriteSaveDataSpecific(SaveDataSpecific saveDataSpecific){
		base.WriteSaveDataSpecific(saveDataSpecific);
		// Records the specific version inside the data as well as in the folder it is written to.
		saveDataSpecific.version = GetVersionSaveSpecific ();
	}
}
