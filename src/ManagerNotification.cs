/*
 * Connects the app to the OneSignal push service. Start builds the OneSignal init with the app id
 * and handlers, and once that has run, the registration and tag methods forward to the service.
 * Received and opened notifications are logged by static handlers that also fill a shared status
 * message. An optional OnGUI test panel sends tags, shows ids and schedules a test notification,
 * printing results in that same message. Whether registration was requested is kept in the generic
 * save data.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using OneSignalPush.MiniJSON;

public class ManagerNotification : Manager
{
	public string googleProjectNumber = "YOUR_GOOGLE_PROJECT_NUMBER";
	public string appId;
	public bool autoRegister = true;
	
	public bool testUser;											// test push notification
	public bool testInterface;										// activer l'affichage des éléments d'interface utilisateur pour le test unitaire des outils push notification

	/// <summary>
	/// Set only when RegisterForPushNotifications actually calls OneSignal, and persisted through
	/// the save hooks.
	/// </summary>
	bool _registerNotificationsDone = false;						// indique si l'utilisateur a bient passer par la phase de lancement de la demande de vérification des push notifications

	/// <summary>
	/// Static because the static notification handlers and the OneSignal callbacks write it; OnGUI
	/// shows it whenever it is non-null.
	/// </summary>
	static string _extraMessage;
	OneSignal.UnityBuilder _unityBuilder;
	bool _isInit = false;

	/// <summary>
	/// Virtual so a subclass can supply the id from somewhere other than the appId field.
	/// </summary>
	protected virtual string GetAppId( ){
		return appId;
	}

	// Use this for initialization
	void Start ()
	{
		// Cleared on each Start since the static value outlives the component.
		_extraMessage = null;
		OneSignal.SetLogLevel(OneSignal.LOG_LEVEL.NONE, OneSignal.LOG_LEVEL.NONE);
		
		_unityBuilder = OneSignal.StartInit(GetAppId(), googleProjectNumber);
		if (_unityBuilder != null) {
			// The auto prompt is disabled, so the permission request only happens through
			// RegisterForPushNotifications; notifications arriving while the app is in focus are
			// shown as system notifications.
			_unityBuilder.HandleNotificationReceived(HandleNotificationReceived).HandleNotificationOpened(
					HandleNotificationOpened).InFocusDisplaying(
					OneSignal.OSInFocusDisplayOption.Notification).Settings(
					new Dictionary<string, bool>() {
					{ "kOSSettingsAutoPrompt", false },
					{ "kOSSettingsInAppLaunchURL", true }
			}
			).EndInit();

			// Set only when StartInit returned a builder; RegisterForPushNotifications and SendTag
			// do nothing until then.
			_isInit = true;
		}
	}

	void InitDone(){
		_isInit = true;
	}

	static void HandleNotificationReceived (OSNotification notification) {
		OSNotificationPayload payload = notification.payload;
		string message = payload.body;

		print("GameControllerExample:HandleNotificationReceived: " + message);
		print("displayType: " + notification.displayType);

		// Overwritten by every received or opened notification, so only the latest text is kept.
		_extraMessage = "Notification received with text: " + message;
		
		Dictionary<string, object> additionalData = payload.additionalData;
		if (additionalData == null) {
			Debug.Log("[HandleNotificationReceived] Additional Data == null");
		} else {
			Debug.Log("[HandleNotificationReceived] message " + message + ", additionalData: " + Json.Serialize(additionalData));
		}
	}

	public static void HandleNotificationOpened (OSNotificationOpenedResult result) {
		OSNotificationPayload payload = result.notification.payload;
		string message = payload.body;
		string actionID = result.action.actionID;
		print("GameControllerExample:HandleNotificationOpened: " + message);
		
		_extraMessage = "Notification opened with text: " + message;

		Dictionary<string, object> additionalData = payload.additionalData;
		if (additionalData == null) {
			Debug.Log("[HandleNotificationOpened] Additional Data == null");
		} else {
			Debug.Log("[HandleNotificationOpened] message " + message + ", additionalData: " + Json.Serialize(additionalData));
		}

		// A non-null action id replaces the opened-text message with the id of the pressed button.
		if (actionID != null) {
			// actionSelected equals the id on the button the user pressed.
			// actionSelected will equal "__DEFAULT__" when the notification itself was tapped when buttons were present.
			_extraMessage = "Pressed ButtonId: " + actionID;
		}
	}

	public bool IsRegisterForPushNotificationsDone(){
		return _registerNotificationsDone;
	}

	public void RegisterForPushNotifications(){
		// Before Start has initialised OneSignal this call is ignored and the done flag stays
		// false.
		if (_isInit) {
			OneSignal.RegisterForPushNotifications(); 
			_registerNotificationsDone = true;
		}
	}

	void _OnPostNotificationSuccess(Dictionary<string, object> response){
		if( response != null ){
			Debug.Log("Notification posted successful! " + Json.Serialize(response));
		}
	}

	void _OnPostNotificationFailure(Dictionary<string, object> response){
		if( response != null ){
			Debug.Log("Notification posted Failure! " + Json.Serialize(response));
		}
	}


	// pour pouvoir tester sur le mobil les push notification
	void OnGUI(){
		if (testInterface) {
			GUIStyle buttonStyle = new GUIStyle("button");
			buttonStyle.fontSize = 30;
		
			GUIStyle boxStyle = new GUIStyle("box");
			boxStyle.fontSize = 30;

			// Fixed pixel layout: a 390x340 box holding three 300x60 buttons stacked at y 80, 170
			// and 260.
			GUI.Box(new Rect(10, 10, 390, 340), "Test Menu", boxStyle);
			if (GUI.Button(new Rect(60, 80, 300, 60), "SendTags", buttonStyle)) {
				// Example of sending a single tag.
				OneSignal.SendTag("UnityTestKey", "TestValue");
			
				// Example of sending multiple tags at once.
				Dictionary<string, string> dictalltags = new Dictionary<string, string>();
				dictalltags.Add("UnityTestKey2", "value2");
				dictalltags.Add("UnityTestKey3", "value3");
				OneSignal.SendTags(dictalltags);
			}
		
			if (GUI.Button(new Rect(60, 170, 300, 60), "GetIds", buttonStyle)) {
				// The ids arrive through a callback, which writes the shared message when
				// OneSignal responds.
				OneSignal.IdsAvailable((userId, pushToken) => {
					_extraMessage = "UserID:\n" + userId + "\n\nPushToken:\n" + pushToken;
				});
			}
		
			if (GUI.Button(new Rect(60, 260, 300, 60), "TestNotification", buttonStyle)) {
				_extraMessage = "Waiting to get a OneSignal userId. Uncomment OneSignal.SetLogLevel in the Start method if it hangs here to debug the issue.";
				OneSignal.IdsAvailable((userId, pushToken) => {
					// Without a push token the device is not registered, so nothing is posted.
					if (pushToken != null) {
						var notification = new Dictionary<string, object>();
						notification["contents"] = new Dictionary<string, string>() {{"en", "Test Message"}};
						// Targets only this device's user id and schedules delivery 30 seconds
						// from now, formatted with the "U" universal full date/time pattern.
						notification["include_player_ids"] = new List<string>() { userId };
						// Send a notification that will be delivered 30 seconds from now.
						notification["send_after"] = System.DateTime.Now.ToUniversalTime().AddSeconds(30).ToString("U");
					
					_extraMessage = "Posting test notification now.";
					OneSignal.PostNotification(notification, (responseSuccess) => {
						_extraMessage = "Notification posted successful! Delayed by about 30 secounds to give you time to press the home button to see a notification vs an in-app alert.\n" + Json.Serialize(responseSuccess);
					}, (responseFailure) => {
						_extraMessage = "Notification failed to post:\n" + Json.Serialize(responseFailure);
					});
					} else {
						_extraMessage = "ERROR: Device is not registered.";
					}
				});
			}
		
			if (_extraMessage != null) {
				boxStyle.alignment = TextAnchor.UpperLeft;
				boxStyle.wordWrap = true;
				// The message box fills the screen below the panel with 10-pixel side margins; on
				// a 1080x1920 screen it is 1060x1520.
				GUI.Box(new Rect(10, 390, Screen.width - 20, Screen.height - 400), _extraMessage, boxStyle);
			}
		}
	}

	// Part SAVE
	public override void ReadSaveDataGeneric (SaveDataGeneric saveDataGeneric)
	{
		// Restores the flag so that a request made in an earlier session is still reported by
		// IsRegisterForPushNotificationsDone.
		_registerNotificationsDone = saveDataGeneric.registerNotificationsDone;
	}

	public override void WriteSaveDataGeneric(SaveDataGeneric saveDataGeneric){
		saveDataGeneric.registerNotificationsDone = _registerNotificationsDone;
	}

	public void SendTag( string tagName, string tagValue){
		// Tags sent before initialisation are dropped, not queued.
		if (_isInit) {
			OneSignal.SendTag ( tagName, tagValue);
		}
	}
}
