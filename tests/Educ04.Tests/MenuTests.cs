/*
 * Builds the MenuMain scene in code (MenuScene) and registers it as the MenuMain builder, so each
 * load of that scene rebuilds it. The tests drive submenus, profiles, locks, statistics, the
 * challenge picker, the reward scroll and the discover screen by calling what their buttons call.
 * The constructor records logged errors and exceptions, which Dispose asserts are empty once the
 * base teardown has run. It also puts in front of the language-change handlers one that appends
 * the scene's two text keys, so they resolve again after each language or profile change. The
 * helpers create profiles, load scenes with a bounded wait and read the profile list after a few
 * frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SmartLocalization;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static ManagerMetaGameEduc04;

/// <summary>
/// The menu scene: its screens are built as MenuMain holds them (MenuScene), and the
/// tests call what their buttons call.
/// </summary>
public class MenuTests : GameTest
{
	/// <summary>
	/// Var's value is only %X, so a UITextVariable using it shows just its variable. Lock_Play is
	/// the title of the Play lock popup.
	/// </summary>
	const string Texts = "<root><data name=\"Var\"><value>%X</value></data><data name=\"Lock_Play\"><value>Learn a table first</value></data></root>";
	/// <summary>
	/// Replaced each time MenuMain loads, since the builder below assigns it.
	/// </summary>
	MenuScene menu;
	readonly List<string> m_Errors = new List<string>();

	public MenuTests()
	{
		// An error or exception logged (as Unity logs those of callbacks) fails the test.
		Application.logMessageReceived += OnLog;
		// The texts of the scene's keys, added again first on each language change (a profile change reloads it).
		LanguageManager languageManager = LanguageManager.Instance;
		ChangeLanguageEventHandler addTexts = m => m.AppendLanguageWithTextData(Texts);
		// In a combined delegate addTexts comes first, so the keys are present before the other
		// handlers run.
		languageManager.OnChangeLanguage = addTexts + languageManager.OnChangeLanguage;
		// Applied once now for the language already loaded.
		addTexts(languageManager);
		EngineLoop.sceneBuilders["MenuMain"] = () => menu = new MenuScene();
		// The first screen is built directly, and 0.5 s runs before each test.
		menu = new MenuScene();
		Frames(0.5f);
	}

	/// <summary>
	/// Only Error and Exception entries are kept; warnings and logs are ignored.
	/// </summary>
	void OnLog(string text, string stackTrace, LogType type) { if (type == LogType.Exception || type == LogType.Error) m_Errors.Add(text); }

	public override void Dispose()
	{
		// The handler is detached before the base teardown, and the assert comes after it, so the
		// teardown runs even when errors were logged.
		Application.logMessageReceived -= OnLog;
		base.Dispose();
		Assert.Empty(m_Errors);
	}

	ManagerMetaGameEduc04 meta { get { return app.managerMetagameEduc04; } }
	/// <summary>
	/// Every status here is read with −1 as the third argument.
	/// </summary>
	E_BUTTON_STATUS Status(E_BUTTON_TYPE type, int id = -1) { return meta.GetButtonLockedStatus(type, id, -1); }
	SubMenuController Current { get { return menu.menus.curSubMenu; } }

	void NewProfile(string name)
	{
		ManagerProfil.ProfilInfos profil = app.managerProfil.CreateProfil();
		profil.userName = name;
		app.managerProfil.ChangeCurProfil(app.managerProfil.AddProfil(profil));
	}

	void Load(int sceneType, int sceneId, string sceneName)
	{
		app.LaunchLoading(sceneId, sceneType, false, true);
		WaitFor(sceneName);
	}

	void WaitFor(string sceneName)
	{
		// Frames run in 1/30 s steps with a limit of 600, and the wait fails if the scene is not
		// active and loaded by then.
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == sceneName && !app.managerScene.IsLoading(), 1f / 30f, 600));
		// One more second lets the new scene's menu settle.
		Frames(1f);
	}

	/// <summary>
	/// Leaves the current submenu back to Start and opens index 0 of Start's list, which is Main.
	/// </summary>
	void ReopenMain() { menu.menus.ExitSubMenu(); menu.start.LaunchSubMenus(0); }

	UIProfilButton[] ProfilButtons()
	{
		// A few frames let the list of profile buttons rebuild.
		Frames(0.1f);
		// Collects the active UIProfilButtons next to the template, in hierarchy order.
		return menu.profils.templateProfilButton.transform.parent.GetComponentsInChildren<UIProfilButton>();
	}

	string[] ProfilNames() { return ProfilButtons().Select(b => b.GetComponent<Text>().text).ToArray(); }

	/// <summary>
	/// Learns 1×1 to 1×10, every operation of table 1.
	/// </summary>
	void LearnTable1() { for (int right = 1; right <= 10; right++) app.managerOperationEduc04.LearnOperation(1, right); }

	[Fact]
	public void TheMenuOpensTheSubmenuThePreviousSceneCallsForAndMovesBetweenSubmenus()
	{
		Assert.Same(menu.start, Current);
		// Index 0 of Start's list is Main, and Start is remembered as the previous submenu.
		menu.start.LaunchSubMenus(0);
		Assert.Same(menu.start, menu.menus.prevSubMenu);
		Assert.True(!menu.start.gameObject.activeSelf && menu.main.gameObject.activeSelf);
		// Start turns on both the logo and the background, Main only the background.
		Assert.True(!menu.logo.activeSelf && menu.background.activeSelf);
		// Index 3 of Main's list is the challenge submenu.
		menu.main.LaunchSubMenus(3);
		Assert.Same(menu.defi, Current);
		menu.menus.ExitSubMenu();
		Assert.Same(menu.main, Current);

		// Back from a table-3 game through its button to the table's menu.
		Load(ManagerScene.SCENE_TAG_MENU_PLAY, 3, "Play3");
		LoadMainMenuPageWithMenu back = new GameObject("Back").AddComponent<LoadMainMenuPageWithMenu>();
		back.sceneType.value = ManagerScene.SCENE_TAG_MENU_LEARN_10_3X;
		back.ButtonLoadPage();
		WaitFor("MenuMain");
		// learnX holds table t at index t − 1, so table 3 is learnX[2]; the request is cleared
		// once used.
		Assert.Same(menu.learnX[2], Current);
		Assert.Equal(ManagerScene.SCENE_TAG_UNDEFINED, meta.loadFromPlayToMenuLearn);

		// 7 x 3 goes to the inversion page first; back from it, the menu opens table 7.
		LoadLearnPage learn = new GameObject("Learn7x3").AddComponent<LoadLearnPage>();
		learn.operationLeftChiffre = 7;
		learn.operationRightChiffre = 3;
		learn.ButtonLoadLearnPage();
		WaitFor("Inversion");
		Load(ManagerScene.SCENE_TAG_MENU, -1, "MenuMain");
		// The inversion page for 7×3 leads back to table 7's menu, learnX[6].
		Assert.Same(menu.learnX[6], Current);
	}

	[Fact]
	public void TheTitleScreenOffersPlayWithAValidProfileAndCreateWithout()
	{
		// With no profile, the title offers Create and hides Play.
		Assert.True(menu.start.buttonCreateProfil.gameObject.activeSelf);
		Assert.False(menu.start.buttonPlay.gameObject.activeSelf);
		NewProfile("Alice");
		ReopenMain();
		menu.menus.ExitSubMenu();
		Assert.Same(menu.start, Current);
		Assert.True(menu.start.buttonPlay.gameObject.activeSelf && menu.start.buttonPlay.interactable);
		Assert.False(menu.start.buttonCreateProfil.gameObject.activeSelf);
	}

	[Fact]
	public void ProfilesAreCreatedSwitchedEditedAndDeletedAndTheFreeLevelOpensEverything()
	{
		UIProfilEdition edition = menu.edition;
		ManagerOperationEduc04 operations = app.managerOperationEduc04;
		// Index 1 of Start's list is the profile submenu.
		menu.start.LaunchSubMenus(1);
		Assert.Equal(new[] { "New profile" }, ProfilNames());
		// The only slot is the new-profile one, and Create stays disabled until a name is typed.
		ProfilButtons()[0].ButtonSelectProfil();
		Assert.True(edition.gameObject.activeSelf && !edition.buttonCreate.interactable);
		edition.textProfilName.text = "Alice";
		Frames(0.1f);
		Assert.True(edition.buttonCreate.interactable);
		// The level loop moves from Normal (index 0) to Free (index 1).
		edition.niveau.ButtonActiveNext();
		edition.ButtonValid();
		Assert.False(edition.gameObject.activeSelf);
		Assert.Equal(ManagerProfilEduc04.ProfilInfosEduc04.E_NIVEAU.LIBRE, app.managerProfilEduc04.GetCurProfilInfosEduc04().niveau);
		// The free level marks everything seen, discovers all 10 numbers, learns all 10 tables and
		// unlocks Play.
		Assert.True(meta.seeDiscoverIntro && meta.seeLearnInversion);
		Assert.Equal(10, operations.ComputeNbChiffreDiscovered());
		Assert.Equal(10, operations.ComputeNbTableAllOperationLearned());
		Assert.Equal(E_BUTTON_STATUS.UNLOCKED, Status(E_BUTTON_TYPE.MAIN_MENU_PLAY));
		Assert.Equal("Alice", menu.profils.personnalInfos.textName.text);

		// The new-profile slot now sits after Alice.
		ProfilButtons()[1].ButtonSelectProfil();
		edition.textProfilName.text = "Bob";
		edition.ButtonValid();
		Assert.Equal(1, app.managerProfil.curProfilIndex);
		// Bob keeps the normal level, so nothing is discovered for him.
		Assert.Equal(0, operations.ComputeNbChiffreDiscovered());

		Assert.Equal(new[] { "Alice", "Bob", "New profile" }, ProfilNames());
		UIProfilButton[] buttons = ProfilButtons();
		buttons[0].ButtonSelectProfil();
		Assert.Equal(0, app.managerProfil.curProfilIndex);
		// Switching back to Alice brings back her progress, and only her button shows as selected.
		Assert.Equal(10, operations.ComputeNbChiffreDiscovered());
		Assert.True(buttons[0].imageSelectProfil.gameObject.activeSelf && !buttons[1].imageSelectProfil.gameObject.activeSelf);

		// Tapping the current profile edits it; its free level can no longer be changed.
		buttons[0].ButtonSelectProfil();
		Assert.Equal("Alice", edition.textProfilName.text);
		Assert.True(edition.niveau.IndexCurActive == 1 && !edition.niveau.GetComponent<Button>().interactable);
		edition.textProfilName.text = "Alicia";
		edition.ButtonValid();
		Assert.Equal("Alicia", ProfilNames()[0]);

		menu.profils.ButtonEditCurProfil();
		// Delete only opens the confirmation; Cancel keeps both profiles.
		edition.ButtonDelete();
		Assert.True(edition.popupDeleteConfirmation.isOpen);
		edition.ButtonDeleteCancel();
		Assert.Equal(2, app.managerProfil.GetNbProfilInfos());
		edition.ButtonDeleteConfirm();
		// Confirming deletes the current profile, and Bob becomes current.
		Assert.Equal("Bob", app.managerProfil.GetCurProfilInfos().userName);
		Assert.Equal(new[] { "Bob", "New profile" }, ProfilNames());
	}

	[Fact]
	public void PastTheMaximumTheNewSlotOpensTheLiteLockThenTheNoMoreProfilePopup()
	{
		NewProfile("Alice");
		menu.start.LaunchSubMenus(1);
		UIProfilButton slot = ProfilButtons()[1];
		// The slot is made only while a profile can be added, so here the maximum drops while it shows.
		app.managerProfil.nbMaxProfil = 1;
		slot.ButtonSelectProfil();
		// While lite, the slot opens the lite lock popup and never the edition.
		Assert.True(menu.profils.popupLockLite.isOpen && !menu.edition.gameObject.activeSelf);
		menu.profils.popupLockLite.Close();

		BuyFullVersion();
		slot.ButtonSelectProfil();
		// With the full version, the same slot opens the no-more-profile popup instead.
		Assert.True(menu.profils.popupNoMoreProfil.isOpen && !menu.edition.gameObject.activeSelf);
	}

	[Fact]
	public void ALockedButtonOpensItsPopupThenPlaysItsUnlockOnceAfterItsNotice()
	{
		NewProfile("Alice");
		int actions = 0, unlocks = 0;
		// actions counts clicks that pass the lock, and unlocks counts unlock plays.
		menu.playLock.eventButtonUnlock.AddListener(() => actions++);
		menu.playLock.OnButtonJustUnlocked.AddListener(() => unlocks++);
		Button button = menu.playLock.GetComponent<Button>();
		menu.start.LaunchSubMenus(0);
		Assert.True(menu.playLock.IsLocked());
		// A locked click opens the lock popup, titled from Lock_Play, and runs no action.
		button.onClick.Invoke();
		Assert.True(menu.playLocked.isOpen && actions == 0);
		Assert.Equal("Learn a table first", menu.playLocked.m_Title.GetComponent<Text>().text);
		menu.playLocked.Close();

		LearnTable1();
		// Learning table 1 makes Play JUST_UNLOCKED, but not yet UNLOCKED.
		Assert.Equal(E_BUTTON_STATUS.JUST_UNLOCKED, Status(E_BUTTON_TYPE.MAIN_MENU_PLAY));
		ReopenMain();
		// The notice of table 1 opens with its number; the unlock waits until it is closed.
		Assert.True(menu.notice.isOpen);
		// Frames run with the notice open, and its Table text shows the notice's button id 1
		// through the Var key.
		Frames(1f);
		Assert.Equal("1", menu.notice.transform.Find("Table").GetComponent<Text>().text);
		// Play is no longer locked, yet its unlock has not played.
		Assert.True(!menu.playLock.IsLocked() && unlocks == 0);
		menu.notice.Close();
		Frames(1f);
		// Closing the notice plays the unlock once and turns both statuses to UNLOCKED.
		Assert.Equal(1, unlocks);
		Assert.Equal(E_BUTTON_STATUS.UNLOCKED, Status(E_BUTTON_TYPE.MAIN_MENU_PLAY));
		Assert.Equal(E_BUTTON_STATUS.UNLOCKED, Status(E_BUTTON_TYPE.MENU_PLAY_TABLE, 1));
		// An unlocked click runs the action and opens no popup.
		button.onClick.Invoke();
		Assert.True(actions == 1 && !menu.playLocked.isOpen);
		ReopenMain();
		Frames(1f);
		// Reopening Main neither replays the unlock nor shows the notice again.
		Assert.True(unlocks == 1 && !menu.notice.isOpen);
	}

	[Fact]
	public void AChainOfLocksExplainsItsFirstUnmetStepWhosePopupOpensThatTable()
	{
		UIBhvButtonLockEduc04PlayTable lockButton = MenuScene.Go<UIBhvButtonLockEduc04PlayTable>("PlayTable2", menu.play, typeof(Button));
		Func<int, UIPopup> popup = t => menu.play.transform.Find("Table" + t + "Locked").GetComponent<UIPopup>();
		// Each step gets its own Table{t}Locked popup whose Learn button opens the learn submenu.
		lockButton.arrayButtonLockDesc = new[] { 2, 1 }.Select(t =>
		{
			UILockPopupTableProgressionConfig config = MenuScene.Popup("Table" + t + "Locked", menu.play).gameObject.AddComponent<UILockPopupTableProgressionConfig>();
			config.subMenuToLaunch = menu.learn;
			config.buttonValid = MenuScene.Go<Button>("Learn", config);
			return new UIBhvButtonLockEduc04.ButtonLockDesc { buttonType = E_BUTTON_TYPE.MENU_PLAY_TABLE, buttonId = t, popupLockProgression = config.GetComponent<UIPopup>() };
		}).ToArray();
		NewProfile("Alice");
		menu.start.LaunchSubMenus(0);
		// Index 2 of Main's list is the Play submenu.
		menu.main.LaunchSubMenus(2);
		lockButton.GetComponent<Button>().onClick.Invoke();
		// With nothing learned, the table-1 popup opens, not the table-2 one.
		Assert.True(popup(1).isOpen && !popup(2).isOpen);
		popup(1).GetComponent<UILockPopupTableProgressionConfig>().buttonValid.onClick.Invoke();
		// Its Learn button leads to table 1's learn menu, learnX[0].
		Assert.Same(menu.learnX[0], Current);

		LearnTable1();
		menu.menus.LaunchSubMenus(menu.play);
		lockButton.GetComponent<Button>().onClick.Invoke();
		// Once table 1 is learned, the table-2 popup opens and leads to learnX[1].
		Assert.True(popup(2).isOpen && !popup(1).isOpen);
		popup(2).GetComponent<UILockPopupTableProgressionConfig>().buttonValid.onClick.Invoke();
		Assert.Same(menu.learnX[1], Current);
	}

	[Fact]
	public void StatisticsShowEachTablesPercentAndOneGaugePerOperationOfTheSelectedTable()
	{
		NewProfile("Alice");
		// 3×2 gets nine right answers and 3×5 gets three.
		for (int i = 0; i < 9; i++) app.managerOperationEduc04.FindOperationDesc(3, 2).infos.AddAnswer(true, true);
		for (int i = 0; i < 3; i++) app.managerOperationEduc04.FindOperationDesc(3, 5).infos.AddAnswer(true, true);
		menu.start.LaunchSubMenus(1);
		UITablesStatistics statistics = menu.profils.tablesStatistics;
		// The buttons are in table order, so table t is at index t − 1.
		Func<int, UITableStatisticsButton> table = t => statistics.m_listTableStatisticsButton[t - 1].tableStatisticsButton;
		Assert.Equal("13%", table(3).textPercent.text);
		Assert.Equal("0%", table(1).textPercent.text);

		table(3).ButtonSelectTable();
		Assert.True(table(3).arrayImageSelectProfil[0].gameObject.activeSelf && !table(1).arrayImageSelectProfil[0].gameObject.activeSelf);
		// The rows follow 3×1 to 3×10: 3×2 (index 1) fills 4 of its 4 steps and 3×5 (index 4)
		// fills 1.
		Assert.Equal(new[] { 0, 4, 0, 0, 1, 0, 0, 0, 0, 0 },
			statistics.m_listTableOperationStatistics.Select(o => o.imagesGauge.arrayImageToFill.Count(image => image.gameObject.activeSelf)));
		// Table 3's color, (0.3, 0.5, 0, 1), goes to the operation row and to its gauge steps.
		Color color = statistics.m_listTableStatisticsButton[2].color;
		Assert.Equal(color, statistics.m_listTableOperationStatistics[1].GetComponent<Image>().color);
		Assert.Equal(color, statistics.m_listTableOperationStatistics[1].imagesGauge.arrayImageToFill[0].color);
	}

	[Fact]
	public void TheChallengePickerTogglesTablesAndShowsTheStartButtonWhileOneIsChosen()
	{
		menu.start.LaunchSubMenus(0);
		menu.main.LaunchSubMenus(3);
		SubMenuControllerDefi defi = menu.defi;
		Button start = defi.bhvInOutButton.GetComponent<Button>();
		Assert.False(start.gameObject.activeSelf);

		// defiTables[i] is table i + 1, so index 2 is table 3 and index 4 is table 5.
		menu.defiTables[2].ButtonTableDefi();
		Assert.Equal(new[] { 3 }, app.managerSceneEduc04.ListTableSelection);
		Assert.True(start.gameObject.activeSelf && start.interactable);
		Assert.True(menu.defiTables[2].m_bhvInOutSelection.IsGoingIn());
		menu.defiTables[4].ButtonTableDefi();
		Frames(1f);
		Assert.Equal(new[] { 3, 5 }, app.managerSceneEduc04.ListTableSelection);
		// With two tables chosen, the count text and the gauge animation both read "2".
		Assert.Equal("2", defi.bhvInOutTextLevel.GetComponent<Text>().text);
		Assert.Equal("2", defi.drawElementAnimationsSpine.skeletonAnimation.AnimationName);

		menu.defiTables[2].ButtonTableDefi();
		// Removing table 3 leaves table 5, so Start stays usable while its selection mark fades
		// out.
		Assert.True(start.interactable);
		Assert.True(menu.defiTables[2].m_bhvInOutSelection.IsGoingOut());
		menu.defiTables[4].ButtonTableDefi();
		// With the list empty, Start is disabled and fades out.
		Assert.Empty(app.managerSceneEduc04.ListTableSelection);
		Assert.False(start.interactable);
		Assert.True(defi.bhvInOutButton.IsGoingOut());
	}

	[Fact]
	public void TheRewardMenuScrollsToTheTableOfItsRewardSceneElseToTheFirstAffordableOne()
	{
		NewProfile("Alice");
		// Only table 4 gets money, which makes it the first affordable table.
		meta.AddMoneyToTable(4, 10);
		menu.start.LaunchSubMenus(0);
		// Index 4 of Main's list is the reward submenu.
		menu.main.LaunchSubMenus(4);
		// Table 4 sits at 200×4 − 100 = 700; the expected −300 is that position less half the
		// 800-wide view, negated.
		Assert.Equal(-300f, menu.rewardContent.transform.localPosition.x);

		Load(ManagerScene.SCENE_TAG_MENU_REWARD, 7, "Reward7");
		Load(ManagerScene.SCENE_TAG_MENU, -1, "MenuMain");
		Assert.Same(menu.reward, Current);
		// Back from Reward7, table 7 at 1300 gives −(1300 − 400) = −900.
		Assert.Equal(-900f, menu.rewardContent.transform.localPosition.x);
	}

	[Fact]
	public void DiscoverShowsTheIntroUntilSeenThenAFlaskOrACharacterPerNumberWithTheUnlockEffectOnce()
	{
		NewProfile("Alice");
		menu.start.LaunchSubMenus(0);
		// Until the intro is seen, the discover button opens the intro submenu.
		menu.discoverChoose.LaunchMenuDiscover();
		Assert.Same(menu.intro, Current);
		meta.SeeDiscoverIntro();
		// Number 2 is discovered without its unlock effect, and number 1 with it.
		app.managerOperationEduc04.DiscoverChiffreNoUnlock(2);
		app.managerOperationEduc04.DiscoverChiffre(1);
		menu.menus.ExitSubMenu();
		menu.discoverChoose.LaunchMenuDiscover();
		Assert.Same(menu.discover, Current);

		MenuDiscoverChooseButton digits = menu.digits;
		ParticleSystem fx = digits.arrayFxUnlock[0].GetComponent<ParticleSystem>();
		// Only number 1's unlock effect plays.
		Assert.True(fx.isPlaying);
		Assert.False(digits.arrayFxUnlock[1].GetComponent<ParticleSystem>().isPlaying);
		Frames(1f);
		// Number 1 shows its character at alpha 1, while its flask is still active at alpha 0,
		// fading out.
		Assert.True(digits.arrayPersonnage[0].activeSelf && digits.arrayFiole[0].activeSelf);
		Assert.Equal(1f, digits.arrayPersonnage[0].GetComponent<CanvasGroup>().alpha);
		Assert.Equal(0f, digits.arrayFiole[0].GetComponent<CanvasGroup>().alpha);
		// Number 2 shows only its character, and number 3, not discovered, only its flask.
		Assert.True(digits.arrayPersonnage[1].activeSelf && !digits.arrayFiole[1].activeSelf);
		Assert.True(!digits.arrayPersonnage[2].activeSelf && digits.arrayFiole[2].activeSelf);
		Assert.Equal(E_BUTTON_STATUS.UNLOCKED, Status(E_BUTTON_TYPE.MENU_DISCOVER_CHIFFRE, 1));

		fx.Stop();
		menu.menus.ExitSubMenu();
		// On a later opening number 1's flask is gone and the stopped effect does not start again.
		menu.discoverChoose.LaunchMenuDiscover();
		Assert.True(digits.arrayPersonnage[0].activeSelf && !digits.arrayFiole[0].activeSelf);
		Assert.False(fx.isPlaying);
	}
}

/// <summary>The MenuMain scene: the menu controller, its submenus and their widgets, with their inspector values.</summary>
sealed class MenuScene
{
	public MenusControllerEduc04 menus;
	public SubMenuControllerStart start;
	public SubMenuControllerMain main;
	public SubMenuController intro, discover, play, learn;
	public SubMenuController[] learnX;
	public SubMenuControllerDefi defi;
	public SubMenuControllerReward reward;
	public GameObject logo, background, rewardContent;
	public MenuDiscoverChooseMenu discoverChoose;
	public MenuDiscoverChooseButton digits;
	public UIBhvButtonLockEduc04 playLock;
	public UIPopup playLocked, notice;
	public UIButtonTableDefi[] defiTables;
	public ProfilController profils;
	public UIProfilEdition edition;

	/// <summary>
	/// The parent is set with worldPositionStays false, so the local values stay as set.
	/// </summary>
	public static GameObject Go(string name, Component parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent) go.transform.SetParent(parent.transform, false);
		foreach (Type type in components) go.AddComponent(type);
		return go;
	}

	public static T Go<T>(string name, Component parent, params Type[] components) where T : Component { return Go(name, parent, components).AddComponent<T>(); }

	/// <summary>
	/// Objects built with these two components fade by their alpha.
	/// </summary>
	static readonly Type[] Fading = { typeof(CanvasGroup), typeof(BhvInOutAlpha) };

	static T Fade<T>(string name, Component parent, params Type[] components) where T : Component { return Go<T>(name, parent, Fading.Concat(components).ToArray()); }

	/// <summary>Popups start active and hidden by their alpha fade.</summary>
	public static UIPopup Popup(string name, Component parent)
	{
		// The title is a LocalizedText with a Text, filled from a key such as Lock_Play.
		UIPopup popup = Fade<UIPopup>(name, parent);
		popup.m_Title = Go<SmartLocalization.Editor.LocalizedText>("Title", popup, typeof(Text));
		return popup;
	}

	static UITextVariable TextVariable(string name, Component parent)
	{
		UITextVariable text = Fade<UITextVariable>(name, parent, typeof(Text));
		text.GetComponent<SmartLocalization.Editor.LocalizedText>().localizedKey = "Var";
		// One variable, so the Var key shows its single value.
		text.arrayTextVariable = new[] { new UITextVariable.TextVariable() };
		return text;
	}

	public MenuScene()
	{
		GameObject root = new GameObject("Menus");
		// The root stays inactive until every reference is set, so the components start with their
		// fields complete.
		root.SetActive(false);
		menus = root.AddComponent<MenusControllerEduc04>();
		logo = Go("Logo", menus);
		background = Go("Background", menus);
		menus.menuRoot = start = Go<SubMenuControllerStart>("Start", menus);
		main = Go<SubMenuControllerMain>("Main", menus);
		menus.menuIntro = intro = Go<SubMenuController>("DiscoverIntro", menus);
		menus.menuDiscover = discover = Go<SubMenuController>("Discover", menus);
		menus.menuPlay = play = Go<SubMenuController>("Play", menus);
		menus.menuDefi = defi = Go<SubMenuControllerDefi>("Defi", menus);
		menus.menuReward = reward = Go<SubMenuControllerReward>("Reward", menus);
		menus.menuLearn = learn = Go<SubMenuController>("Learn", menus);
		SubMenuControllerProfil profil = Go<SubMenuControllerProfil>("Profil", menus);
		// Ten learn submenus, table t at index t − 1, each also copied to the public field
		// menuLearn{t}x by reflection.
		learn.arraySubMenus = learnX = Enumerable.Range(1, 10).Select(t => Go<SubMenuController>("Learn" + t + "x", menus)).ToArray();
		for (int t = 1; t <= 10; t++) typeof(MenusControllerEduc04).GetField("menuLearn" + t + "x").SetValue(menus, learnX[t - 1]);
		// Start's index 0 is Main and index 1 is the profile submenu, as the tests call them.
		start.arraySubMenus = new SubMenuController[] { main, profil };
		start.arrayGameObjectToActivate = new[] { logo, background };
		// Main's indices: 0 intro, 1 discover, 2 play, 3 challenge, 4 reward, 5 learn, 6 profile.
		main.arraySubMenus = new SubMenuController[] { intro, discover, play, defi, reward, learn, profil };
		main.arrayGameObjectToActivate = new[] { background };
		main.prevMenuToAutoFade = start;
		profil.exitSubMenu = main;
		// Leaving the profiles goes to Main, or to Start when there is no profile.
		profil.exitSubMenuNoProfil = start;
		start.buttonPlay = Fade<Button>("PlayGame", start);
		start.buttonCreateProfil = Fade<Button>("CreateProfil", start);

		// Main menu: the discover button, and Play, locked until a table is learned, with the notice of table 1.
		discoverChoose = Go<MenuDiscoverChooseMenu>("DiscoverButton", main);
		discoverChoose.parentSubController = main;
		discoverChoose.indexMenuDiscoverIntro = 0;
		discoverChoose.indexMenuDiscover = 1;
		playLocked = Popup("PlayLocked", main);
		notice = Popup("PlayTableNotice", main);
		// The lock test runs frames while this notice is open.
		notice.pauseTime = false;
		// The lock test looks up this child by its name, Table.
		TextVariable("Table", notice);
		playLock = Go<UIBhvButtonLockEduc04>("PlayButton", main, typeof(Button));
		playLock.m_PopupTitleTextKey = "Lock_Play";
		playLock.arrayButtonLockDesc = new[] { new UIBhvButtonLockEduc04.ButtonLockDesc { buttonType = E_BUTTON_TYPE.MAIN_MENU_PLAY, popupLockProgression = playLocked } };
		// The notice is tied to the table-1 play button, the one that learning table 1 unlocks.
		playLock.gameObject.AddComponent<UIPopupInfosEduc04>().popupInfosDesc = new UIPopupInfosEduc04.PopupInfosDesc { popup = notice, buttonType = E_BUTTON_TYPE.MENU_PLAY_TABLE, buttonId = 1 };

		digits = Go<MenuDiscoverChooseButton>("Digits", discover);
		digits.arrayFiole = Enumerable.Range(1, 10).Select(n => Go("Flask" + n, digits, Fading)).ToArray();
		digits.arrayPersonnage = Enumerable.Range(1, 10).Select(n => Go("Character" + n, digits, Fading)).ToArray();
		// Every flask and character fade uses the BhvInOutAlpha ID.
		foreach (GameObject go in digits.arrayFiole.Concat(digits.arrayPersonnage)) go.GetComponent<BhvInOutAlpha>().idBhv = BhvInOutAlpha.ID;
		digits.arrayFxUnlock = Enumerable.Range(1, 10).Select(n => Go<PlayFxParticle>("FxUnlock" + n, digits, typeof(ParticleSystem))).ToArray();
		foreach (PlayFxParticle fx in digits.arrayFxUnlock)
		{
			fx.m_ParticleSystem = fx.GetComponent<ParticleSystem>();
			ParticleSystem.MainModule particles = fx.m_ParticleSystem.main;
			// MainModule writes through to the particle system, so the effects start stopped and
			// play only when an unlock triggers them.
			particles.playOnAwake = false;
		}
		// Each opening of the discover submenu lays out the flasks, the characters and the effects
		// again.
		discover.OnOpen.AddPersistentListener(digits.ChooseButtonAspect);

		defi.bhvInOutButton = Fade<Button>("DefiStart", defi).GetComponent<BhvInOutAlpha>();
		defi.bhvInOutTextLevel = TextVariable("DefiCount", defi).GetComponent<BhvInOutAlpha>();
		UIDrawElementAnimationsSpine gauge = defi.drawElementAnimationsSpine = Go<UIDrawElementAnimationsSpine>("DefiGauge", defi, typeof(SkeletonAnimation));
		gauge.skeletonAnimation = gauge.GetComponent<SkeletonAnimation>();
		// Eleven animations, named "0" to "10", one for each possible count of chosen tables.
		gauge.arrayAnimationsName = Enumerable.Range(0, 11).Select(n => n.ToString()).ToArray();
		defiTables = Enumerable.Range(1, 10).Select(t => Go<UIButtonTableDefi>("DefiTable" + t, defi, typeof(Button))).ToArray();
		foreach (UIButtonTableDefi table in defiTables)
		{
			// Each button's table is its index plus one.
			table.m_table = Array.IndexOf(defiTables, table) + 1;
			table.m_bhvInOutSelection = Go<BhvInOutAlpha>("Selected", table, typeof(CanvasGroup));
		}

		// Reward shop: an 800-wide view on 2000 of content, ten 200-wide tables (made right to left, sorted by x).
		ScrollRect view = reward.srollViewRect = Go<ScrollRect>("RewardView", reward);
		view.GetComponent<RectTransform>().sizeDelta = new Vector2(800f, 400f);
		reward.scrollViewContent = rewardContent = Go("RewardContent", view);
		view.content = rewardContent.GetComponent<RectTransform>();
		view.content.sizeDelta = new Vector2(2000f, 400f);
		// Table t sits at 200t − 100, so table 1 is at 100 and table 10 at 1900.
		for (int t = 10; t >= 1; t--) Go("RewardTable" + t, view.content).transform.localPosition = new Vector3(200f * t - 100f, 0f, 0f);

		// Profiles: the list, the current profile's name and statistics, the edition and the popups.
		profils = Go<ProfilController>("Profiles", profil);
		GameObject content = Go("ProfilContent", Go<ScrollRect>("ProfilScroll", profils));
		UIProfilButton template = profils.templateProfilButton = Go<UIProfilButton>("ProfilButton", content.transform, typeof(Text), typeof(Button));
		template.imageSelectProfil = Go<Image>("Selected", template);
		// The template is placed 50 below the top of the list content.
		template.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, -50f, 0f);
		profils.personnalInfos = Go<UIProfilPersonnalInfos>("Infos", profils);
		profils.personnalInfos.textName = Go<Text>("Name", profils.personnalInfos);
		profils.popupNoMoreProfil = Popup("NoMoreProfil", profils);
		profils.popupLockLite = Popup("LiteLock", profils);

		UITablesStatistics statistics = profils.tablesStatistics = Go<UITablesStatistics>("Statistics", profils);
		for (int t = 1; t <= 10; t++)
		{
			UITableStatisticsButton button = Go<UITableStatisticsButton>("StatisticsTable" + t, statistics, typeof(Button));
			button.textPercent = Go<Text>("Percent", button);
			button.arrayImageSelectProfil = new[] { Go<Image>("Selected", button) };
			// The red channel is t / 10, so each table has its own color.
			statistics.m_listTableStatisticsButton.Add(new UITablesStatistics.TableStatiscticsButtonInfos { tableStatisticsButton = button, color = new Color(t / 10f, 0.5f, 0f, 1f), colorText = Color.white });
			UITableOperationStatistics operation = Go<UITableOperationStatistics>("StatisticsOperation" + t, statistics, typeof(Image));
			operation.imagesGauge = Go<UIDrawElementImagesGauge>("Gauge", operation);
			// Each operation gauge has four steps.
			operation.imagesGauge.arrayImageToFill = Enumerable.Range(1, 4).Select(i => Go<Image>("Step" + i, operation.imagesGauge)).ToArray();
			statistics.m_listTableOperationStatistics.Add(operation);
		}

		profils.profilEdition = edition = Go<UIProfilEdition>("Edition", profils);
		edition.textProfilName = Go<InputField>("Name", edition);
		edition.textProfilName.placeholder = Go<Text>("Placeholder", edition.textProfilName);
		edition.niveau = Go<LoopGameObjectArray>("Level", edition, typeof(Button));
		// Index 0 is the normal level and index 1 the free one.
		edition.niveau.arrayGameObject = new[] { Go("Normal", edition.niveau, typeof(Text)), Go("Free", edition.niveau, typeof(Text)) };
		Button[] buttons = new[] { "Valid", "Create", "Cancel", "Delete" }.Select(n => Go<Button>(n, edition)).ToArray();
		edition.buttonValid = buttons[0];
		edition.buttonCreate = buttons[1];
		edition.buttonCancel = buttons[2];
		edition.buttonDelete = buttons[3];
		edition.popupDeleteConfirmation = Popup("DeleteConfirmation", edition);

		// Activating the root now starts every component with its references in place.
		root.SetActive(true);
	}
}
