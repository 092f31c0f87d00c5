/*
 * EnterChallenge builds the challenge: it selects tables, registers a builder for the Defi scene
 * and presses a LoadPage button. The tests then play rounds with the base class's PlayRound, Ask
 * and Answer helpers and read back the stored levels, lives and cup.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The challenge (ControllerGameDefi): the selected tables on the keypad, lives, the cup.</summary>
public class ChallengeTests : GameScreenTest
{
	/// <summary>The challenge menu's selection, then its LoadPage to the Defi scene, which holds the game screen.</summary>
	void EnterChallenge(params int[] tables)
	{
		BuyFullVersion();
		app.managerSceneEduc04.ListTableSelection.AddRange(tables);
		// Whenever the Defi scene loads, this builder makes the game screen with 2 questions per
		// table and 1 base question.
		EngineLoop.sceneBuilders["Defi"] = () => Build<ControllerGameDefi>(0, g => { g.nbQuestionsPerTable = 2; g.nbBaseQuestion = 1; });
		LoadPage page = new GameObject("ButtonDefi").AddComponent<LoadPage>();
		page.sceneType.value = ManagerScene.SCENE_TAG_MENU_DEFI;
		page.ButtonLoadPage();
		Assert.True(EngineLoop.RunUntil(() => game != null && !app.managerScene.IsLoading()));
	}

	[Fact]
	public void TheChallengeAsksTheSelectedTablesTakesALifePerWrongAnswerAndAWinRaisesTheCup()
	{
		// Every fact of tables 2 and 3 starts at level 3.
		for (int r = 1; r <= 10; r++) { SetLevel(2, r, 3); SetLevel(3, r, 3); }
		EnterChallenge(2, 3);

		int n = 0;
		// n++ > 0 is false only on the first call, so only the first of the five answers is wrong.
		var asked = PlayRound(5, (l, r) => n++ > 0);

		Assert.All(asked, a => { Assert.Same(keypad, a.q); Assert.Contains(a.left, new[] { 2, 3 }); });
		// The pairs are compared without order, so 2×3 and 3×2 count once, and there must be five
		// different facts.
		Assert.Equal(5, asked.Select(a => (System.Math.Min(a.left, a.right), System.Math.Max(a.left, a.right))).Distinct().Count());
		Assert.Equal(2, game.curScore);
		Assert.Equal(2, ((UIDrawElementImagesGauge)game.uiScore).arrayImageToFill.Count(heart => heart.gameObject.activeSelf));
		// Only the first fact, the one answered wrong, differs in the third item of its stored
		// level.
		Assert.All(asked, a => Assert.Equal((3, 0, a == asked[0]), Level(a.left, a.right)));
		Assert.Equal(2, Meta.maxLevelDefi);
		Assert.True(cup.textWin.gameObject.activeSelf);
		Assert.False(cup.textLoose.gameObject.activeSelf);
		Assert.Equal("2", cup.drawElementAnimationsSpine.skeletonAnimation.AnimationName);

		GameObject progression = new GameObject("CupProgression");
		progression.SetActive(false);
		progression.AddComponent<UIDrawElementTextNumber>();
		new GameObject("Text").AddComponent<Text>().transform.SetParent(progression.transform);
		progression.AddComponent<BhvCupProgression>();
		progression.SetActive(true);
		Assert.Equal("2", progression.GetComponentInChildren<Text>().text);
	}

	[Fact]
	public void AfterATrainingRoundTheRoundShowsItsLivesAndEndsAtZeroAsALossThatKeepsTheRecord()
	{
		// A one-question training round on table 4 comes first, and the menu button then returns
		// to MenuMain before the challenge starts.
		nbQuestions = 1;
		EnterPlay(4, true);
		PlayRound(1, (l, r) => true);
		game.buttonMenu.OnPointerClick(null);
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MenuMain" && !app.managerScene.IsLoading()));
		// With one life, the single wrong answer ends the round as a loss.
		lives = 1;
		EnterChallenge(4);

		var question = Ask();
		Assert.True(game.uiScore.gameObject.activeSelf);
		Answer(question.q, question.left * question.right, false);
		Assert.True(EngineLoop.RunUntil(() => game.buttonMenu.isActiveAndEnabled || Ready(keypad)));

		Assert.True(game.buttonMenu.isActiveAndEnabled);
		Assert.Equal(0, Meta.maxLevelDefi);
		Assert.True(cup.textLoose.gameObject.activeSelf);
		Assert.False(cup.drawElementAnimationsSpine.gameObject.activeSelf);
	}
}
