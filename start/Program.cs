using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

/// <summary>
/// The start. There are no scene files here, so this does the engine's part for the boot scene: it
/// makes the app object and the splash objects with the values the scene holds, then runs frames
/// until the menu scene is active. The tests boot the game through the same calls.
/// </summary>
public static class Program
{
	public const string FullVersionProductId = "fullversion";

	public static int Main(string[] args)
	{
		Application.persistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Educ04");
		Boot();
		bool reached = EngineLoop.RunUntil(IsInMenu, 1f / 30f, 30 * 60);
		Console.WriteLine(reached ? "The menu scene is active." : "The menu scene was not reached.");
		return reached ? 0 : 1;
	}

	/// <summary>The menu scene is active and the fade into it is over: the loading's pause is released.</summary>
	public static bool IsInMenu()
	{
		ManagerScene managerScene = AppController.appController.managerScene;
		return SceneManager.GetActiveScene().name == "MenuMain" && !managerScene.IsLoading() && !AppController.appController.managerTime.IsPaused();
	}

	/// <summary>The boot scene: a fresh engine, the app object, then the splash.</summary>
	public static AppControllerEduc04 Boot()
	{
		EngineLoop.Reset("SplashScreen");
		AppControllerEduc04 app = CreateAppObject();
		foreach (string name in app.managerScene.ConstructArraySceneTypeName())
		{
			EngineLoop.sceneNames.Add(name);
			for (int id = 1; id <= 10; id++) EngineLoop.sceneNames.Add(name + id);
		}
		CreateSplash();
		return app;
	}

	/// <summary>
	/// The app object with its managers, made inactive and then activated as a scene is: Awake and
	/// OnEnable run in component order. ManagerSave comes last: its Awake loads the saves, and the
	/// Awake of AppController, ManagerLocalization and ManagerMetaGameEduc04 and the OnEnable of
	/// ManagerIAP must have run before it, or they overwrite what was loaded.
	/// </summary>
	public static AppControllerEduc04 CreateAppObject()
	{
		GameObject go = new GameObject("AppController");
		go.SetActive(false);
		// The Educ04 managers go on before AppController, whose RequireComponent would add the base ones.
		ManagerIAPEduc04 iap = go.AddComponent<ManagerIAPEduc04>();
		go.AddComponent<ManagerNotificationEduc04>();
		ManagerSceneEduc04 scene = go.AddComponent<ManagerSceneEduc04>();
		AppControllerEduc04 app = go.AddComponent<AppControllerEduc04>();
		go.AddComponent<ManagerProfilEduc04>();
		ManagerMetaGameEduc04 metaGame = go.AddComponent<ManagerMetaGameEduc04>();
		go.AddComponent<ManagerOperationEduc04>();
		go.AddComponent<ManagerSaveEduc04>();
		go.AddComponent<Camera>().tag = "MainCamera";

		scene.beginSceneType = new SceneType { value = (int)ManagerScene.E_SCENE_TYPE.SplashScreen };
		var transitions = new List<BhvTransitionScene>();
		for (int i = 0; i <= (int)ManagerScene.E_TRANSITION_TYPE.FADE_TO_BLACK; i++)
		{
			GameObject fade = new GameObject("TransitionFade" + i);
			fade.transform.SetParent(go.transform);
			transitions.Add(fade.AddComponent<BhvTransitionSceneFade>());
		}
		scene.m_ArrayTransitionScene = transitions.ToArray();

		metaGame.arrayRewardDesc = new ManagerMetaGameEduc04.RewardsDesc[10];
		for (int table = 0; table < 10; table++)
		{
			metaGame.arrayRewardDesc[table] = new ManagerMetaGameEduc04.RewardsDesc { arrayRewardDesc = new ManagerMetaGameEduc04.RewardDesc[3] };
			for (int id = 0; id < 3; id++) metaGame.arrayRewardDesc[table].arrayRewardDesc[id] = new ManagerMetaGameEduc04.RewardDesc { price = 10 * (id + 1) };
		}

		// The lite edition: the full version is bought in the game, behind the parental gate.
		iap.liteVersion = true;
		var fullVersion = new ManagerIAP.IAPProduct { id = FullVersionProductId, type = ProductType.NonConsumable, onPurchase = new UnityEngine.Events.UnityEvent() };
		fullVersion.onPurchase.AddListener(iap.PurchaseFullVersionSucceed);
		iap.listIAPProduct = new List<ManagerIAP.IAPProduct> { fullVersion };

		go.SetActive(true);
		return app;
	}

	/// <summary>The splash: BhvSplashscreen with its fade and its video.</summary>
	public static BhvSplashscreen CreateSplash()
	{
		GameObject go = new GameObject("Splashscreen");
		go.SetActive(false);
		BhvSplashscreen splash = go.AddComponent<BhvSplashscreen>();

		GameObject fade = new GameObject("FadeAlpha");
		fade.transform.SetParent(go.transform);
		fade.AddComponent<CanvasGroup>();
		splash.bhvFadeAlphaRalteTro = fade.AddComponent<BhvInOutAlpha>();

		GameObject video = new GameObject("Video");
		video.transform.SetParent(go.transform);
		splash.bhvPlayVideo = video.AddComponent<BhvPlayVideo>();
		video.GetComponent<MediaPlayerCtrl>().m_strFileName = "Splash.mp4";

		go.SetActive(true);
		return splash;
	}
}
