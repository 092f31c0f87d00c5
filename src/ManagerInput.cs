using UnityEngine;
using System;
using System.Collections.Generic;

//----------------------------------------------
//	Manager des différents inputs clavier, souris, acccéléromètre ...
//----------------------------------------------

public class ManagerInput : Manager {
	/// <summary>
	/// One entry per finger still on screen, kept from Began until Ended or Canceled and looked up
	/// by fingerId. Each entry keeps the object that was hit when the finger went down.
	/// </summary>
	List<InputTouch> listInputTouch = new List<InputTouch>();				// liste des info sur les touch des utilisateurs en cours

	/// <summary>
	/// Works as a stack. The newest registration sits at index 0 and is the only one that reacts to
	/// Back.
	/// </summary>
	List<UIAndroidBackCommand> listUIButtonBack = new List<UIAndroidBackCommand>();			// liste ordonnée des boutons a réagir sur leurs action quand on est sur en mobile et que l'utilisateur réagit sur le boutons Back

	public Vector3 accelerometerAcceleration{ get; private set; }

	private ManagerInput() {
		accelerometerAcceleration = Vector3.zero;
	}

	void Start () {
	}

	public int touchCount{
		get{ return listInputTouch.Count; }
	}

	public List<InputTouch> touches{
		get{ return listInputTouch; }
	}

	/// <summary>
	/// Returns null when the index is at or past the number of tracked touches.
	/// </summary>
	public InputTouch GetInputTouchByIndex( int touchIndex){
		if (touchCount > touchIndex) {
			return listInputTouch [touchIndex];
		}
		return null;
	}

	/// <summary>
	/// Returns null when no tracked touch has this finger id. The first match wins.
	/// </summary>
	public InputTouch GetInputTouchById( int touchId){
		InputTouch inputTouchResult = null;
		foreach (InputTouch inputTouch in listInputTouch) {
			if(inputTouch.fingerId == touchId){
				inputTouchResult = inputTouch;
				break;
			}
		}
		return inputTouchResult;
	}

	/// <summary>
	/// With a gyroscope the device acceleration is used as is. Otherwise the first touch steers
	/// relative to limitObject on screen, and with no limitObject the value stays unchanged.
	/// </summary>
	public void UpdateAcceleromterValue(GameObject limitObject){
		if (SystemInfo.supportsGyroscope) {
			accelerometerAcceleration = Input.acceleration;
		} else if (limitObject) {
			Vector3 posMid = Camera.main.WorldToScreenPoint(limitObject.transform.position);
			InputTouch inputTouch = GetInputTouchByIndex(0);
			float newX = 0.0f;
			float newZ = 0.0f;
			if(inputTouch!=null){
				// Dead zone around the object is ±10% of screen width and ±7% of screen height. At
				// 1080x1920 that is ±108 px horizontally and about ±134 px vertically, where the
				// target stays 0.
				if(inputTouch.position.x < (posMid.x - Screen.width*0.1f)){
					newX = -0.5f;
				}
				if(inputTouch.position.x > (posMid.x + Screen.width*0.1f)){
					newX = 0.5f;
				}
				// Screen y grows upward, so a touch below the object gives a positive z.
				if(inputTouch.position.y < (posMid.y - Screen.height*0.07f)){
					newZ = 0.5f;
				}
				if(inputTouch.position.y > (posMid.y + Screen.height*0.07f)){
					newZ = -0.5f;
				}
			}
			// Each axis eases toward its target at 2 units per second, so going from 0 to ±0.5
			// takes 0.25 s. With no touch both targets are 0, and the value eases back to rest.
			float x = Mathf.MoveTowards(accelerometerAcceleration.x, newX, 2.0f * Time.deltaTime);
			float z = Mathf.MoveTowards(accelerometerAcceleration.z, newZ, 2.0f * Time.deltaTime);

			// y is always 0 in this fallback.
			accelerometerAcceleration = new Vector3(x, 0.0f, z);
		}
	}		

	private void _UpdateTouch() {
		// gere les event pour les touch
		for (int i = 0; i < Input.touchCount; i++) {

			switch (Input.touches [i].phase) {
			case TouchPhase.Began: {
					// tout doux, l'utilisateur vient de poser son premier doigt (en fonction du contexte c'est vraiment par exemple sur un objet du jeu)
					InputTouch inputTouch = GetInputTouchById(Input.touches[i].fingerId);
					// A Began for a finger already tracked is ignored, so no duplicate entry is
					// added.
					if (inputTouch == null) {
						// This first InputTouch carries no object. It only supplies the screen
						// position for the raycast.
						GameObject rayEntity = FindEntityForInput (new InputTouch (Input.touches [i], null));
						AddInputTouch (new InputTouch (Input.touches [i], rayEntity));
					}
				} break;
			case TouchPhase.Moved:
			case TouchPhase.Stationary:{
					// on bouge le doigt que l'utilisateur vient de poser
					// inutile d'affiner les info en fonction du phase type bougein ... stationary par rapport a la phase type moved
					InputTouch inputTouch = GetInputTouchById(Input.touches [i].fingerId);
					// A finger that went down while time was stopped was never tracked. The lookup
					// then returns null and the update does nothing.
					UpdateInputTouch (inputTouch, Input.touches [i].position);
				} break;
			case TouchPhase.Ended:{
					// (hu), l'utilisateur enleve son doigt
					RemoveInputTouch (GetInputTouchById( Input.touches[i].fingerId));
				} break;
			case TouchPhase.Canceled:{
					// annuler :(
					RemoveInputTouch (GetInputTouchById( Input.touches[i].fingerId));
				} break;
			default:{
				} break;
			}
		}
	}

	void Update () {
		// With deltaTime at 0 (for example timeScale 0), no touch begins and no OnInputUpdated is
		// sent.
		if (Time.deltaTime > 0) {
			// on ne gere les entrée du joueur que si le temps tourne :)

			// Nouvelle technique:
			//	On regarde le Input.touches pour chercher les nouveaux doigts/Clique qui on était posé 
			//	on va testé si il touche un objet en dur 
			//	on va garder ce lien pour continuer a intéragir pendant tout le temps que le doigt reste en contact sur l'écran
			// Cette nouvelle technique permet:
			//	De renvoyer les touch a l'objet touché (par entity-component-system) 
			//	pour que l'utilisation soit plus facile
			//
			_UpdateTouch();
		} else {
			// temps arrêté : on libère quand même les doigts levés, sinon ils resteraient dans la liste
			for (int i = 0; i < Input.touchCount; i++) {
				if (Input.touches [i].phase == TouchPhase.Ended || Input.touches [i].phase == TouchPhase.Canceled) {
					RemoveInputTouch (GetInputTouchById( Input.touches[i].fingerId));
				}
			}
		}
		// Back is handled whether or not time is running.
		_UpdateButtonBack();
	}

	/// <summary>
	/// The touch is added before OnInputBegan is sent, so the receiver already finds it in touches.
	/// </summary>
	void AddInputTouch( InputTouch inputTouch ){
		if (inputTouch != null) {
			// on ajoute une nouveau touch a la liste
			listInputTouch.Add (inputTouch);

			if(inputTouch.gameObject){
				// Pour le dernier objet touché on lui envoi l'information comme quoi il a été cliqué
				inputTouch.gameObject.SendMessage ("OnInputBegan", inputTouch, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	void RemoveInputTouch( InputTouch inputTouch ){
		// on enlève un touch de la liste
		if (inputTouch != null) {
			if(inputTouch.gameObject){
				// OnInputEnded is sent before removal, so the receiver still sees the touch in the
				// list.
				inputTouch.gameObject.SendMessage ("OnInputEnded", inputTouch, SendMessageOptions.DontRequireReceiver);
			}
			listInputTouch.Remove (inputTouch);
		}
	}

	void UpdateInputTouch(InputTouch inputTouch, Vector2 position){
		// mise a jour d'un input sur la durée
		if (inputTouch != null) {
			inputTouch.UpdateTouchInfo( position);// met a jour les infos sur l'inputTouch

			if (inputTouch.gameObject) {
				inputTouch.gameObject.SendMessage ("OnInputUpdated", inputTouch, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	/// <summary>
	/// Sent by reference through SendMessage. Receivers set the fields and FindEntityForInput reads
	/// them after the call.
	/// </summary>
	public class OnInputCanBegin{
		public bool bCanBegin = false;						// indique si l'objet qu'on a touché est interessé par le mode de clique pressé comme un bouton
															// sans quoi on va potentiellement taper dans d'autres panel
															// ex:
															//	le script BaseGestureTouch réponds qu'il peut l'être et c'est lui qui doit gérer le premier input 
															//	alors que le le message vers le bouton PlayMiniGame n'est pas lancé grâce au paramètre a false contenu dans le message
		public bool bForceChoose = false;					// indique si l'objet se place au premier plan en cas où il est situé derriere un autre objet
	}

	GameObject FindEntityForInput(InputTouch touch){
		// Trouvons un objet cliquable sous le doigt
		if (Camera.main) {
			Ray ray = Camera.main.ScreenPointToRay (touch.position);
			// RaycastAll gives no guaranteed order, so the nearest accepted hit is searched by
			// hand.
			RaycastHit[] hitNext = Physics.RaycastAll (ray);

			// -1 means no candidate yet.
			float distMin = -1.0f;
			GameObject resultGameObject = null;
			foreach (RaycastHit hit in hitNext) {
				if(hit.collider){
					OnInputCanBegin canBegin = new OnInputCanBegin();
					hit.collider.gameObject.SendMessage( "OnInputCanBegin", canBegin, SendMessageOptions.DontRequireReceiver);
					if(canBegin.bCanBegin == true){
						//charchons le plus prés dont le composant dit ok
						float dist = hit.distance;
						// Forced hits count as distance 0 and beat any unforced hit. Among several
						// forced hits the strict comparison keeps the first one in the array.
						if(canBegin.bForceChoose == true){
							dist = 0.0f;
						}
						if( distMin == -1.0f || distMin > dist){
							resultGameObject = hit.collider.gameObject;
							distMin = dist;
						}
					}
				}
			}
			return resultGameObject;
		}
		// Without a main camera the touch is still tracked, but with no object.
		return null;
	}

	//----------------------------------------------
	//  Manager du bouton de la interface Android
	//----------------------------------------------

	public void AddButtonBack(UIAndroidBackCommand buttonBack){
		// The last added registration handles Back first. Duplicates are allowed, and Remove drops
		// only the first occurrence.
		listUIButtonBack.Insert (0, buttonBack);
	}
	public void RemoveButtonBack(UIAndroidBackCommand buttonBack){
		listUIButtonBack.Remove (buttonBack);
	}
	public bool IsButtonBackRegister(UIAndroidBackCommand buttonBack){
		return listUIButtonBack.Contains (buttonBack);
	}

	public void _UpdateButtonBack(){
		if( Input.GetKeyDown(KeyCode.Escape)){
			// on vérifie que l'on ai pas de loading en cours, 
			// sinon quand on sort de la scene on peux perdre potentiellement des éléments
			// pas sauver a la prochaine scene
			if( !AppController.appController.managerScene.IsLoading()){
				// Escape only reaches the top entry. A null at the top just logs a warning, and
				// when the stack is empty the application quits.
				if( listUIButtonBack.Count > 0){
					if( listUIButtonBack[0] != null){
						listUIButtonBack[0].OnClick();
					}else{
						Debug.LogWarning( "Prog : listUIButtonBack[0] must not be null");
					}
				}else{
					Application.Quit();
				}
			}
		}
	}
}
