/*
 * Drives the app object through profile saves and restarts, learning and revision on
 * ManagerOperationEduc04, and one scene load. After each step it asserts the lock statuses that
 * ManagerMetaGameEduc04 reports. Restart follows SaveAllData, so the asserts after it read what
 * was saved. Operations are keyed by a left and a right number from 1 to 10, and learning one
 * records both orders. The last test pumps EngineLoop frames and records the active scene names to
 * check the order of a load through the inversion page.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Status = ManagerMetaGameEduc04.E_BUTTON_STATUS;
using Button = ManagerMetaGameEduc04.E_BUTTON_TYPE;
using Niveau = ManagerProfilEduc04.ProfilInfosEduc04.E_NIVEAU;

/// <summary>
/// The progress of the game as the app object holds it: profiles and their saves, the operations of
/// ManagerOperationEduc04 with the lock rules built on them, and the loads of the lesson scenes.
/// </summary>
public class ProgressTests : GameTest
{
	/// <summary>
	/// Both read through app on every access instead of holding a reference.
	/// </summary>
	ManagerOperationEduc04 Operations { get { return app.managerOperationEduc04; } }
	ManagerMetaGameEduc04 MetaGame { get { return app.managerMetagameEduc04; } }

	/// <summary>As the profile edition's validation does (UIProfilEdition.ButtonValid).</summary>
	int NewProfile(string name, Niveau niveau)
	{
		// The cast expects CreateProfil to hand back the Educ04 profile type. AddProfil returns
		// the list index, and ChangeCurProfil makes that profile current, so the later calls act
		// on it.
		var profil = (ManagerProfilEduc04.ProfilInfosEduc04)app.managerProfil.CreateProfil();
		profil.userName = name;
		profil.niveau = niveau;
		int index = app.managerProfil.AddProfil(profil);
		app.managerProfil.ChangeCurProfil(index);
		return index;
	}

	[Fact]
	public void AProfileWithItsNiveauCoinsAndLearnedOperationSurvivesARestart()
	{
		NewProfile("Lea", Niveau.LIBRE);
		MetaGame.AddMoneyToTable(3, 25);
		Operations.LearnOperation(7, 3);
		// What every scene activation does (ManagerScene.cs, StateLoadingActivateScene).
		app.SaveAllData();

		Restart();

		ManagerProfilEduc04.ProfilInfosEduc04 profil = app.managerProfilEduc04.GetCurProfilInfosEduc04();
		Assert.Equal("Lea", profil.userName);
		Assert.Equal(Niveau.LIBRE, profil.niveau);
		Assert.Equal(25, MetaGame.GetMoneyFromTable(3));
		Assert.True(Operations.IsOperationLearned(7, 3));
		// Only 7x3 was learned, yet 3x7 reads as learned too, because learning records both
		// orders.
		Assert.True(Operations.IsOperationLearned(3, 7));
		Assert.False(Operations.IsOperationLearned(7, 4));
		Assert.Equal(Status.UNLOCKED, MetaGame.GetButtonLockedStatus(Button.MAIN_MENU_DEFI, -1, -1));
	}

	[Fact]
	public void EachProfileKeepsItsOwnOperationsAndANewOneStartsFromNothing()
	{
		int first = NewProfile("Lea", Niveau.NORMAL);
		Operations.DiscoverChiffre(2);
		Operations.LearnOperation(2, 5);
		// A fresh operation at (1, 0) reaches (1, 1) with this good answer, which is the value
		// checked after switching back.
		Operations.FindOperationDesc(2, 5).infos.AddAnswer(true, true);

		NewProfile("Tom", Niveau.NORMAL);
		Assert.Equal("Tom", app.managerProfilEduc04.GetCurProfilInfosEduc04().userName);
		// The second profile sees none of the first profile's learned operations or discovered
		// numbers, and its Learn menu is still locked.
		Assert.False(Operations.IsOperationLearned(2, 5));
		Assert.Equal(0, Operations.ComputeNbChiffreDiscovered());
		Assert.Equal(Status.LOCKED, MetaGame.GetButtonLockedStatus(Button.MAIN_MENU_LEARN, -1, -1));

		app.managerProfil.ChangeCurProfil(first);
		Assert.True(Operations.IsOperationLearned(5, 2));
		Assert.True(Operations.IsChiffreDiscovered(2));
		Assert.Equal((1, 1), (Operations.FindOperationDesc(2, 5).infos.curLevel, Operations.FindOperationDesc(2, 5).infos.curSubLevel));

		// Deleting a profile listed before the current one keeps the current one, across a restart too.
		app.managerProfil.ChangeCurProfil(1);
		// Discovering 9 just before the delete and the save marks the current profile, so after
		// the restart the mark must still sit on the profile that stayed current.
		Operations.DiscoverChiffre(9);
		app.managerProfil.DeleteProfil(app.managerProfil.GetProfilInfos(first));
		app.SaveAllData();
		Restart();
		Assert.Equal("Tom", app.managerProfilEduc04.GetCurProfilInfosEduc04().userName);
		Assert.True(Operations.IsChiffreDiscovered(9));
	}

	[Fact]
	public void DiscoveringANumberUnlocksTheLearnMenuAndFlagsItJustUnlocked()
	{
		Assert.Equal(Status.LOCKED, MetaGame.GetButtonLockedStatus(Button.MAIN_MENU_LEARN, -1, -1));

		Operations.DiscoverChiffre(4);

		Assert.True(Operations.IsChiffreDiscovered(4));
		Assert.False(Operations.IsChiffreDiscovered(5));
		Assert.Equal(1, Operations.ComputeNbChiffreDiscovered());
		// The first discovery moves the Learn menu from LOCKED to JUST_UNLOCKED, and only that
		// number's discovery button takes the same flag.
		Assert.Equal(Status.JUST_UNLOCKED, MetaGame.GetButtonLockedStatus(Button.MAIN_MENU_LEARN, -1, -1));
		Assert.Equal(Status.JUST_UNLOCKED, MetaGame.GetButtonLockedStatus(Button.MENU_DISCOVER_CHIFFRE, 4, -1));
		Assert.Equal(Status.LOCKED, MetaGame.GetButtonLockedStatus(Button.MENU_DISCOVER_CHIFFRE, 5, -1));

		// The NoUnlock form, as the free level uses it, opens the button without the flag.
		Operations.DiscoverChiffreNoUnlock(5);
		Assert.Equal(Status.UNLOCKED, MetaGame.GetButtonLockedStatus(Button.MENU_DISCOVER_CHIFFRE, 5, -1));
		// Numbers outside 1 to 10 read false here.
		Assert.False(Operations.IsChiffreDiscovered(0));
		Assert.False(Operations.IsChiffreDiscovered(11));
	}

	[Fact]
	public void LearningAnOperationLearnsBothOrdersAndAWholeTableOpensItsPlay()
	{
		Operations.LearnOperation(7, 3);
		Assert.True(Operations.IsOperationLearned(3, 7));
		// The button is addressed as (3, 7) although 7x3 was learned.
		Assert.Equal(Status.JUST_UNLOCKED, MetaGame.GetButtonLockedStatus(Button.MENU_LEARN_TABLE_OPERATION, 3, 7));
		Assert.False(Operations.IsAllTableOperationLearned(3));
		Assert.Equal(Status.LOCKED, MetaGame.GetButtonLockedStatus(Button.MAIN_MENU_PLAY, -1, -1));

		// The arguments are (right, 3), so the loop learns 1x3 to 10x3; each also counts as 3xN,
		// which fills table 3.
		for (int right = 1; right <= 10; right++) Operations.LearnOperationNoUnlock(right, 3);

		Assert.True(Operations.IsAllTableOperationLearned(3));
		// Table 7 holds only 7x3, so it is not complete.
		Assert.False(Operations.IsAllTableOperationLearned(7));
		Assert.Equal(1, Operations.ComputeNbTableAllOperationLearned());
		// One complete table opens both the Play menu and that table's play button, as UNLOCKED
		// because the NoUnlock form was used.
		Assert.Equal(Status.UNLOCKED, MetaGame.GetButtonLockedStatus(Button.MAIN_MENU_PLAY, -1, -1));
		Assert.Equal(Status.UNLOCKED, MetaGame.GetButtonLockedStatus(Button.MENU_PLAY_TABLE, 3, -1));
	}

	[Fact]
	public void AWrongAnswerMarksOnlyThatOperationToReviseUntilItIsLearnedAgain()
	{
		Operations.LearnOperationNoUnlock(3, 5);
		Operations.FindOperationDesc(3, 5).infos.AddAnswer(false, true);

		Assert.True(Operations.IsOperationToRevise(3, 5));
		// Revision is tracked per order: only 3x5 took the wrong answer, so 5x3 is not marked.
		Assert.False(Operations.IsOperationToRevise(5, 3));
		Assert.True(Operations.IsOneTableOperationToRevise(3));
		Assert.False(Operations.IsOneTableOperationToRevise(5));
		// While an operation of table 3 is to revise, the table's revise button and that
		// operation's learn button read LOCKED.
		Assert.Equal(Status.LOCKED, MetaGame.GetButtonLockedStatus(Button.MENU_LEARN_TABLE_TO_REVISE, 3, -1));
		Assert.Equal(Status.LOCKED, MetaGame.GetButtonLockedStatus(Button.MENU_LEARN_TABLE_OPERATION, 3, 5));

		// Learning the reverse order 5x3 clears the mark on 3x5 and flags the revise button as
		// just unlocked.
		Operations.LearnOperation(5, 3);

		Assert.False(Operations.IsOneTableOperationToRevise(3));
		Assert.Equal(Status.JUST_UNLOCKED, MetaGame.GetButtonLockedStatus(Button.MENU_LEARN_TABLE_TO_REVISE, 3, -1));
	}

	[Fact]
	public void ATableIsDoneWhenEachOperationReachesTheTopAndScoresAreNeverZero()
	{
		Assert.Equal(0f, Operations.ComputeTableCurProgressionRatio(6));
		var list = Operations.ComputeListPossibleOperationDesc(6);
		// The ten operations of table 6 come with 6 on the left, in right-number order.
		Assert.Equal(10, list.Count);
		for (int i = 0; i < 10; i++) Assert.Equal((6, i + 1), (list[i].valueChiffreLeft, list[i].valueChiffreRight));
		Assert.Empty(Operations.ComputeListPossibleOperationDesc(11));

		// Callers shuffle and cut the list they get; the next one is whole again.
		list.RemoveRange(0, 9);
		// After the first nine are removed, list[0] is 6x10. Its infos are the object the manager
		// holds, as the ratios below show.
		list[0].infos.curLevel = 5;
		list[0].infos.curSubLevel = 1;
		Assert.Equal(10, Operations.ComputeListPossibleOperationDesc(6).Count);
		Assert.Equal(1f, Operations.ComputeOperationCurProgressionRatio(6, 10));
		// The table ratio is the mean of its ten operation ratios: (1 + 9 * 0) / 10 = 0.1.
		Assert.Equal(0.1f, Operations.ComputeTableCurProgressionRatio(6), 5);

		foreach (OperationDesc operation in Operations.ComputeListPossibleOperationDesc(6)) { operation.infos.curLevel = 5; operation.infos.curSubLevel = 1; }
		// The comparison is >= rather than equality, so a float sum of ten 1s that rounds above 1
		// still passes.
		Assert.True(Operations.ComputeTableCurProgressionRatio(6) >= 1f);

		for (int level = 1; level <= 5; level++) Assert.True(Operations.ComputeScoreBylevel(level) > 0);
	}

	[Fact]
	public void AnInvertedOperationGoesThroughTheInversionPageThenToItsLesson()
	{
		GameObject go = new GameObject("ButtonLearn7x3");
		// The object stays inactive while the fields are set, so LoadLearnPage's Awake and
		// OnEnable run at SetActive(true) with 7, 3 and the fade already in place.
		go.SetActive(false);
		LoadLearnPage button = go.AddComponent<LoadLearnPage>();
		button.operationLeftChiffre = 7;
		button.operationRightChiffre = 3;
		button.transitionType.value = (int)ManagerScene.E_TRANSITION_TYPE.FADE_TO_BLACK;
		go.SetActive(true);
		// This transition object is active only while a fade runs.
		BhvTransitionScene fade = app.managerScene.m_ArrayTransitionScene[(int)ManagerScene.E_TRANSITION_TYPE.FADE_TO_BLACK];
		// The splash's fade into the menu ends first (a load asked during it is refused).
		Assert.True(EngineLoop.RunUntil(() => !fade.gameObject.activeSelf));

		var errors = new List<string>();
		// Anything logged above Warning, such as errors, asserts and exceptions, is collected and
		// must be empty at the end.
		Application.LogCallback onLog = (text, stack, type) => { if (type != LogType.Log && type != LogType.Warning) errors.Add(text); };
		Application.logMessageReceived += onLog;

		button.ButtonLoadLearnPage();
		Assert.True(app.managerScene.IsLoading());
		Assert.True(fade.gameObject.activeSelf);
		// The menu is unloaded first, while the placeholder scene holds the place (StateUnloading).
		var seen = new List<string>();
		// Records the active scene each frame until the Inversion page becomes active.
		Assert.True(EngineLoop.RunUntil(() => { seen.Add(SceneManager.GetActiveScene().name); return seen[^1] == "Inversion"; }));
		// A load asked while the new scene is still activated or fades in is refused.
		app.managerSceneEduc04.LaunchLoadingFromCurOperationLearn();
		// One second of frames passes after the refused request before waiting for the load and
		// the fade to end.
		Frames(1f);
		Assert.True(EngineLoop.RunUntil(() => { seen.Add(SceneManager.GetActiveScene().name); return !app.managerScene.IsLoading() && !fade.gameObject.activeSelf; }));

		// Distinct keeps first-seen order, so this checks the sequence: menu, then the placeholder
		// scene, then the inversion page.
		Assert.Equal(new[] { "MenuMain", "transitionScene", "Inversion" }, seen.Distinct());
		Assert.Equal(20, app.managerScene.m_curSceneType);
		Assert.Equal(ManagerScene.SCENE_TAG_MENU, app.managerScene.m_prevSceneType);

		// The end of the inversion cutscene.
		OperationDesc pending = app.managerSceneEduc04.m_CurOperationDescToLearn;
		// The bool conversion checks that the operation chosen by the button is still held for
		// after the cutscene.
		Assert.True(pending);
		app.managerSceneEduc04.LaunchLoadingFromCurOperationLearn();
		// The lesson loaded is Learn3x7, the inverted 7x3 with its numbers swapped.
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Learn3x7" && !app.managerScene.IsLoading() && !fade.gameObject.activeSelf));

		Assert.Equal(ManagerScene.SCENE_TAG_MENU_LEARN_10_3X, app.managerScene.m_curSceneType);
		// The lesson carries 7 as its scene id and has the inversion page's type as the previous
		// scene.
		Assert.Equal(7, app.managerScene.m_curSceneId);
		Assert.Equal(20, app.managerScene.m_prevSceneType);
		// Half a second more of frames lets the new scene run before the log check ends.
		Frames(0.5f);
		Application.logMessageReceived -= onLog;
		Assert.Empty(errors);
	}
}
