/*
 * Builds the objects a screen holds (Stage) and drives them as a player would, through the
 * discover, inversion and lesson flows. Each test registers a builder in EngineLoop.sceneBuilders
 * under a scene name, so that scene is filled when a menu button loads it. The test then waits
 * with Stage.Reached until the scene is active, loaded and unpaused, and uses RunUntil to wait for
 * cinematics to end and buttons to appear. Progress is read from ManagerOperationEduc04 and
 * ManagerMetaGameEduc04, and a profile is created first where saves must hold.
 */
using CinemaDirector;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Status = ManagerMetaGameEduc04.E_BUTTON_STATUS;
using ButtonType = ManagerMetaGameEduc04.E_BUTTON_TYPE;

/// <summary>The objects of a screen as its scene holds them, and what the player does on them.</summary>
static class Stage
{
	public static GameObject Make(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		// Unity's implicit bool conversion skips a null or destroyed parent.
		if (parent) go.transform.SetParent(parent);
		return go;
	}

	/// <summary>A button whose scene onClick calls that handler.</summary>
	public static Button Button(string name, UnityAction onClick = null, Transform parent = null)
	{
		Button button = Make(name, parent).AddComponent<Button>();
		// The handler is added as a persistent listener, the way inspector wiring in a scene is.
		if (onClick != null) button.onClick.AddPersistentListener(onClick);
		return button;
	}

	/// <summary>
	/// Calls the pointer-click handler directly, with no event data, instead of sending a touch.
	/// </summary>
	public static void Click(Button button) { button.OnPointerClick(null); }

	/// <summary>A cutscene of that length with its BhvPlayCinematic and a Spine character under it.</summary>
	public static Cutscene Cinematic<T>(string name, float duration) where T : BhvPlayCinematic
	{
		GameObject go = new GameObject(name);
		// Kept inactive until T and the Spine child exist, so they start together.
		go.SetActive(false);
		Cutscene cutscene = go.AddComponent<Cutscene>();
		cutscene.Duration = duration;
		go.AddComponent<T>();
		Make("Character", go.transform).AddComponent<SkeletonAnimation>();
		go.SetActive(true);
		return cutscene;
	}

	/// <summary>A finger put down on the object and lifted on the next frame, as ManagerInput reads it.</summary>
	public static void Tap(Component target)
	{
		// The world point's screen depth is dropped by the conversion to Vector2.
		Vector2 point = Camera.main.WorldToScreenPoint(target.transform.position);
		Input.SetTouches(new Touch { fingerId = 1, position = point, phase = TouchPhase.Began });
		EngineLoop.Frame(1f / 30f);
		Input.SetTouches(new Touch { fingerId = 1, position = point, phase = TouchPhase.Ended });
		EngineLoop.Frame(1f / 30f);
	}

	/// <summary>Runs until that scene is active and the scene manager's transition in is over (time runs again).</summary>
	public static bool Reached(string sceneName)
	{
		// All three must hold: the active scene's name, loading finished, and time no longer
		// paused.
		return EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == sceneName && !AppController.appController.managerScene.IsLoading()
			&& !AppController.appController.managerTime.IsPaused());
	}

	/// <summary>As the profile edition's validation does (UIProfilEdition.ButtonValid): saves need a profile.</summary>
	public static void NewProfile(AppControllerEduc04 app)
	{
		// The cast relies on this game's manager creating its own profile type.
		var profil = (ManagerProfilEduc04.ProfilInfosEduc04)app.managerProfil.CreateProfil();
		profil.userName = "Lea";
		// The index that AddProfil returns is what ChangeCurProfil selects.
		app.managerProfil.ChangeCurProfil(app.managerProfil.AddProfil(profil));
	}

	/// <summary>A menu button that loads that scene.</summary>
	public static LoadPage PageButton(int sceneType, int sceneId)
	{
		LoadPage page = Make("ButtonPage").AddComponent<LoadPage>();
		page.sceneType.value = sceneType;
		page.sceneIDToLoad = sceneId;
		return page;
	}
}

/// <summary>Discover a number, the learn buttons and the inversion page, a lesson and its star on the learn menu.</summary>
public class LearnTests : GameTest
{
	ManagerOperationEduc04 Operations { get { return app.managerOperationEduc04; } }
	ManagerMetaGameEduc04 MetaGame { get { return app.managerMetagameEduc04; } }

	/// <summary>A button of the learn menu with its star.</summary>
	static LoadLearnPage LearnButton(int left, int right)
	{
		GameObject go = new GameObject("ButtonLearn" + left + "x" + right);
		go.SetActive(false);
		LoadLearnPage button = go.AddComponent<LoadLearnPage>();
		button.operationLeftChiffre = left;
		button.operationRightChiffre = right;
		// The star is a child, so UIDrawLearnDoneStar can show or hide it on its own.
		go.AddComponent<UIDrawLearnDoneStar>().star = Stage.Make("Star", go.transform);
		go.SetActive(true);
		return button;
	}

	/// <summary>One round: the right element and two wrong ones over three places in front of the camera.</summary>
	static BhvGameDiscover DiscoverStep(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		BhvGameDiscover step = go.AddComponent<BhvGameDiscover>();
		Transform elements = Stage.Make("Elements", go.transform).transform;
		var all = new BhvElementSelect[3];
		step.arrayPosition = new Transform[3];
		// Places go at x = 2i − 2, that is −2, 0 and 2, all at z 5.
		for (int i = 0; i < 3; i++)
		{
			all[i] = Stage.Make("Element" + i, elements).AddComponent<BhvElementSelect>();
			Stage.Make("Reaction", all[i].transform).AddComponent<PlayFxComposite>();
			step.arrayPosition[i] = Stage.Make("Place" + i, go.transform).transform;
			step.arrayPosition[i].position = new Vector3(2f * i - 2f, 0f, 5f);
		}
		// Element 0 is always the right pick, and elements 1 and 2 the wrong ones.
		step.goodElementSelect = all[0];
		step.arrayWrongElementSelect = new[] { all[1], all[2] };
		go.SetActive(true);
		return step;
	}

	[Fact]
	public void DiscoveringANumberPlaysTheIntroThenEachRoundUntilTheRightPickAndUnlocksItsButtons()
	{
		BhvDiscoverController discover = null;
		// The builder stores the controller in discover so the test can reach it once the scene
		// loads.
		EngineLoop.sceneBuilders["Discover4"] = () =>
		{
			BhvGameDiscover[] steps = { DiscoverStep("Step1"), DiscoverStep("Step2") };
			GameObject go = new GameObject("Discover");
			go.SetActive(false);
			discover = go.AddComponent<BhvDiscoverController>();
			discover.cineIntro = Stage.Make("Intro").AddComponent<Cutscene>();
			discover.cineIntro.Duration = 3f;
			discover.cineEnd = Stage.Make("End").AddComponent<Cutscene>();
			// Next is wired to GotoNextState and hidden while the intro plays.
			discover.buttonNext = Stage.Button("Next", discover.GotoNextState);
			discover.buttonNext.gameObject.AddComponent<BhvInOut>();
			discover.arrayGameDiscoverStep = steps;
			go.SetActive(true);
		};

		// Discover scene 4 is loaded from the menu, as its page button does.
		Stage.PageButton(ManagerScene.SCENE_TAG_MENU_DISCOVER, 4).ButtonLoadPage();
		Assert.True(Stage.Reached("Discover4"));
		Assert.True(discover.cineIntro.gameObject.activeSelf);
		Assert.False(discover.buttonNext.gameObject.activeSelf);
		// The 3 s intro must end and hide itself before Next shows.
		Assert.True(EngineLoop.RunUntil(() => discover.buttonNext.gameObject.activeSelf));
		Assert.False(discover.cineIntro.gameObject.activeSelf);

		Stage.Click(discover.buttonNext);
		foreach (BhvGameDiscover step in discover.arrayGameDiscoverStep)
		{
			Assert.True(EngineLoop.RunUntil(() => step.goodElementSelect.gameObject.activeInHierarchy));
			// A wrong pick must neither end the round nor discover the number.
			Stage.Tap(step.arrayWrongElementSelect[0]);
			Frames(0.5f);
			Assert.False(step.IsFinished());
			Assert.False(Operations.IsChiffreDiscovered(4));
			Stage.Tap(step.goodElementSelect);
			Assert.NotNull(step.goodElementSelect.fxReaction);
			// The right pick gets a reaction effect and ends the round, and its element is hidden
			// afterwards.
			Assert.True(EngineLoop.RunUntil(step.IsFinished));
			Assert.False(step.goodElementSelect.gameObject.activeInHierarchy);
		}

		Assert.True(EngineLoop.RunUntil(() => discover.cineEnd.gameObject.activeSelf));
		// Only the number played here, 4, is discovered, not 5.
		Assert.True(Operations.IsChiffreDiscovered(4));
		Assert.False(Operations.IsChiffreDiscovered(5));
		// The number's discover button and its learn table both become JUST_UNLOCKED.
		Assert.Equal(Status.JUST_UNLOCKED, MetaGame.GetButtonLockedStatus(ButtonType.MENU_DISCOVER_CHIFFRE, 4, -1));
		Assert.Equal(Status.JUST_UNLOCKED, MetaGame.GetButtonLockedStatus(ButtonType.MENU_LEARN_TABLE, 4, -1));
	}

	[Fact]
	public void TheInversionPageComesOnceForAnInvertedOperationSavesItSeenAndItsNextGoesToTheLessonOrTheMenu()
	{
		// A profile is needed for the seen flag to reach the save file.
		Stage.NewProfile(app);
		InversionController page = null;
		EngineLoop.sceneBuilders["Inversion"] = () =>
		{
			BhvPlayCinematic cinematic = Stage.Cinematic<BhvPlayCinematic>("Cinematic", 3f).GetComponent<BhvPlayCinematic>();
			GameObject go = new GameObject("Inversion");
			go.SetActive(false);
			page = go.AddComponent<InversionController>();
			page.cinematic = cinematic;
			page.buttonReturn = Stage.Button("Return");
			page.buttonNext = Stage.Button("Next", page.LoadOperationLearn);
			page.buttonReplay = Stage.Button("Replay", page.RestartCinematic);
			go.SetActive(true);
		};

		// 7×3 is an inverted operation and the inversion has not been seen, so the button opens
		// the Inversion page first.
		LearnButton(7, 3).ButtonLoadLearnPage();
		Assert.True(Stage.Reached("Inversion"));
		// While the cinematic runs only Return shows; at its end Next and Replay replace it.
		Assert.True(page.buttonReturn.gameObject.activeSelf);
		Assert.False(page.buttonNext.gameObject.activeSelf);
		Assert.True(EngineLoop.RunUntil(() => page.buttonNext.gameObject.activeSelf));
		Assert.True(page.buttonReplay.gameObject.activeSelf);
		Assert.False(page.buttonReturn.gameObject.activeSelf);
		// What the profile's save file holds now: the last scene load saved before the end.
		app.managerSave.ResetSpecificSaveData();
		Assert.False(MetaGame.seeLearnInversion);
		app.managerSave.LoadDataSpecific();
		Assert.True(MetaGame.seeLearnInversion);

		// Replay hides Next again until the cinematic ends once more.
		Stage.Click(page.buttonReplay);
		Assert.False(page.buttonNext.gameObject.activeSelf);
		Assert.True(EngineLoop.RunUntil(() => page.buttonNext.gameObject.activeSelf));
		Stage.Click(page.buttonNext);
		// Next opens the lesson with its operands swapped: 7×3 is taught as Learn3x7.
		Assert.True(Stage.Reached("Learn3x7"));
		// 20 is the same scene type that the menu's inversion button below uses.
		Assert.Equal(20, app.managerScene.m_prevSceneType);

		// Once seen, an inverted operation goes straight to its lesson.
		LearnButton(9, 2).ButtonLoadLearnPage();
		Assert.True(Stage.Reached("Learn2x9"));

		// The learn menu's inversion button opens the page with no lesson pending: its Next goes back to the menu.
		Stage.PageButton(20, -1).gameObject.AddComponent<LoadInversionPage>().ButtonLoadInversionPage();
		Assert.True(Stage.Reached("Inversion"));
		Assert.True(EngineLoop.RunUntil(() => page.buttonNext.gameObject.activeSelf));
		Stage.Click(page.buttonNext);
		Assert.True(Stage.Reached("MenuMain"));
	}

	[Fact]
	public void ALessonPlaysTheInversionThenItsCutsceneLearnsTheOperationOffersReplayAndTheMenuShowsItsStar()
	{
		Cutscene inversion = null, lesson = null;
		BhvLearnController learn = null;
		EngineLoop.sceneBuilders["Learn3x7"] = () =>
		{
			// The inversion cinematic and the lesson each last 3 s and run one after the other.
			inversion = Stage.Cinematic<BhvPlayCinematicLearn>("CinematicInversion", 3f);
			lesson = Stage.Cinematic<BhvPlayCinematicLearn>("CinematicLesson", 3f);
			GameObject go = new GameObject("Learn");
			go.SetActive(false);
			learn = go.AddComponent<BhvLearnController>();
			learn.cinematicInversion = inversion;
			learn.cinematic = lesson;
			UIEndLearn end = Stage.Make("EndLearn").AddComponent<UIEndLearn>();
			learn.buttonRestartCinematic = Stage.Button("Replay", end.ButtonRestartCinematic);
			LoadMainMenuPageWithMenu menu = Stage.Make("Menu").AddComponent<LoadMainMenuPageWithMenu>();
			menu.sceneType.value = ManagerScene.SCENE_TAG_MENU_LEARN_10_3X;
			learn.buttonReturnToMenu = Stage.Button("Menu", menu.ButtonLoadPage);
			go.SetActive(true);
		};
		// With the inversion marked seen, 7×3 opens the lesson scene directly.
		MetaGame.SeeLearnInversion();

		LearnButton(7, 3).ButtonLoadLearnPage();
		Assert.True(Stage.Reached("Learn3x7"));
		SkeletonAnimation character = lesson.GetComponentInChildren<SkeletonAnimation>(true);
		Assert.True(inversion.gameObject.activeSelf);
		Assert.False(lesson.gameObject.activeSelf);
		Assert.True(EngineLoop.RunUntil(() => lesson.gameObject.activeSelf));
		Assert.False(inversion.gameObject.activeSelf);
		// The lesson's character plays the animation named after the scene.
		Assert.Equal("animation_Learn3x7", character.AnimationName);
		// During the cinematic the operation is not learned yet.
		Assert.False(Operations.IsOperationLearned(3, 7));

		Assert.True(EngineLoop.RunUntil(() => learn.buttonReturnToMenu.gameObject.activeSelf));
		// The lesson ran to its full duration before the menu button showed.
		Assert.Equal(lesson.Duration, lesson.RunningTime);
		Assert.Equal("animation_Stand", character.AnimationName);
		Assert.True(learn.buttonRestartCinematic.gameObject.activeSelf);
		Assert.True(Operations.IsOperationLearned(7, 3));
		// The end of the lesson marks both orders of the operation learned.
		Assert.True(Operations.IsOperationLearned(3, 7));

		// Replay hides the menu button, and one frame later the inversion cinematic plays again.
		Stage.Click(learn.buttonRestartCinematic);
		Assert.False(learn.buttonReturnToMenu.gameObject.activeSelf);
		EngineLoop.Frame(1f / 30f);
		Assert.True(inversion.gameObject.activeSelf);
		Assert.True(EngineLoop.RunUntil(() => learn.buttonReturnToMenu.gameObject.activeSelf));
		Stage.Click(learn.buttonReturnToMenu);
		Assert.True(Stage.Reached("MenuMain"));
		// The menu's scene type is recorded so that MenuMain opens that table's menu.
		Assert.Equal(ManagerScene.SCENE_TAG_MENU_LEARN_10_3X, MetaGame.loadFromPlayToMenuLearn);

		// Plays raise an operation's level; at the top its learn button shows the star.
		Operations.FindOperationDesc(3, 7).infos.curLevel = OperationDesc.OperationDescInfos.s_IdMaxLevel;
		Assert.True(LearnButton(3, 7).GetComponent<UIDrawLearnDoneStar>().star.activeSelf);
		Assert.False(LearnButton(7, 3).GetComponent<UIDrawLearnDoneStar>().star.activeSelf);
	}
}
