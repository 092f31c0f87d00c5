/*
 * Builds the game screen in code and plays rounds through it as a player would.
 * GameScreenTest.Build creates every piece inactive and fills the controller's fields. It then
 * lets the test's values override them and activates the root, the widgets and the controller, in
 * that order. EnterPlay registers Build as the builder of scene "Play" + table and presses the
 * menu's table button. Ask waits until a question widget has dealt its numbers and stopped moving;
 * Answer drags a result card or types on the keypad, then presses Validate and Next; PlayRound
 * repeats both to the end of the round.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game screen as its scene holds it, built when the scene loads: number and result cards, the card and
/// keypad widgets with their lerps, the answer place, timer, score, progress bar, result screen, buttons, revision popup.
/// The player's touches go through Input, clicks through the buttons.
/// </summary>
public abstract class GameScreenTest : GameTest
{
	/// <summary>
	/// Set by Build when the scene builder runs; EnterPlay waits for it to become non-null.
	/// </summary>
	protected ControllerGame game;
	protected BhvOperationQuestionCard card;
	protected BhvOperationQuestionKeyboard keypad;
	protected Transform answerPlace;
	protected BhvPlayNoteResult note;
	protected BhvDefiResultatCup cup;
	/// <summary>
	/// Read by Build and EnterPlay, so a test changes these before EnterPlay; lives is both a
	/// challenge's beginScore and its count of hearts.
	/// </summary>
	protected float timePerQuestion = 60f;
	protected int nbQuestions = 10, lives = 3;
	protected ManagerMetaGameEduc04 Meta { get { return app.managerMetagameEduc04; } }

	protected static GameObject Make(string name, Transform parent, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent);
		go.transform.position = new Vector3(x, y, 10f);
		return go;
	}

	/// <summary>The main lerp (id 0) and the second one (id 1) that the widgets find by id.</summary>
	static BhvLerpToTarget Lerp(GameObject go, Transform target = null)
	{
		// The returned component keeps the default id; only the second one gets id 1.
		BhvLerpToTarget lerp = go.AddComponent<BhvLerpToTarget>();
		lerp.target = target;
		go.AddComponent<BhvLerpToTarget>().idBhv = 1;
		// Both lerps take 0.2 s, so six frames of 1/30 s finish a move.
		foreach (BhvLerpToTarget l in go.GetComponents<BhvLerpToTarget>()) l.duration = 0.2f;
		return lerp;
	}

	static Button MakeButton(string name, Transform parent, UnityAction click)
	{
		GameObject go = Make(name, parent);
		go.AddComponent<BhvInOut>();
		Button button = go.AddComponent<Button>();
		button.onClick.AddListener(click);
		return button;
	}

	static BhvCheckCross CheckCross(GameObject go)
	{
		BhvCheckCross checkCross = go.AddComponent<BhvCheckCross>();
		checkCross.check = Make("Check", go.transform);
		checkCross.cross = Make("Cross", go.transform);
		return checkCross;
	}

	static T Piece<T>(string name, Transform parent) where T : Component
	{
		GameObject go = Make(name, parent);
		go.AddComponent<DefaultTransform>();
		return go.AddComponent<T>();
	}

	/// <summary>A question widget; it stays inactive until its parts have taken their default pose.</summary>
	T Widget<T>(Transform root, List<GameObject> widgets) where T : BhvOperationQuestion
	{
		// Inactive and listed, so Build turns it on only after the root is active.
		GameObject go = Make(typeof(T).Name, root);
		go.SetActive(false);
		widgets.Add(go);
		T q = go.AddComponent<T>();
		// Question slots sit at y 3 and the cards start at y 8, so each question card moves down
		// into its slot.
		q.transformCardQuestionLeft = Make("SlotLeft", root, -1, 3).transform;
		q.transformCardQuestionRight = Make("SlotRight", root, 1, 3).transform;
		q.lerpCardQuestionLeft = Lerp(Make("Left", root, -1, 8));
		q.lerpCardQuestionRight = Lerp(Make("Right", root, 1, 8));
		q.buttonValidation = MakeButton("Validate", root, game.OperationQuestionValidateAnswer);
		q.buttonNext = MakeButton("Next", root, game.OperationQuestionClearScreen);
		GameObject popup = Make("ScorePopup", root);
		Lerp(popup, game.uiScore.transform);
		// A challenge takes a life on a wrong answer, so its popup flies to the hearts gauge; a
		// table game adds score on a good answer, so its popup flies to the score number.
		if (game is ControllerGameDefi)
		{
			BhvScoreLife life = popup.AddComponent<BhvScoreLife>();
			life.drawElementImagesGauge = (UIDrawElementImagesGauge)game.uiScore;
			q.bhvScoreWrongAnswer = life;
		}
		else
			q.bhvScoreGoodAnswer = popup.AddComponent<BhvScore>();
		return q;
	}

	protected void Build<T>(int table, Action<T> values) where T : ControllerGame
	{
		// Root and controller stay inactive while their fields are filled, so no component's Awake
		// or OnEnable runs on a half-built screen.
		Transform root = new GameObject("GameScreen").transform;
		root.gameObject.SetActive(false);
		GameObject controller = new GameObject("Controller");
		controller.SetActive(false);
		T g = controller.AddComponent<T>();
		game = g;
		bool defi = g is ControllerGameDefi;
		var widgets = new List<GameObject>();

		Transform pool = Make("Cards", root).transform;
		// Twenty number cards: each value from 1 to 10 once as FIRST and once as SECOND, usable at
		// levels 1 to 5.
		g.arrayChiffre = Enumerable.Range(1, 10).SelectMany(v => new[] { Chiffre.E_TYPE.FIRST, Chiffre.E_TYPE.SECOND }.Select(type =>
		{
			Chiffre number = Piece<Chiffre>("Number" + v, pool);
			number.value = v; number.typeOfUse = type; number.arrayLevel = new[] { 1, 2, 3, 4, 5 };
			return number;
		})).ToArray();
		// One result card per distinct product of 1..10 × 1..10, which makes 42 cards, because a
		// product such as 12 = 2×6 = 3×4 appears once; they are usable at levels 1 to 4.
		g.arrayOperationResultat = Enumerable.Range(1, 10).SelectMany(a => Enumerable.Range(1, 10).Select(b => a * b)).Distinct().Select(p =>
		{
			OperationResultat result = Piece<OperationResultat>("Result" + p, pool);
			result.value = p; result.arrayLevel = new[] { 1, 2, 3, 4 };
			return result;
		}).ToArray();
		// Each of the ten entries takes its left number from the FIRST cards and its right number
		// from the SECOND cards.
		for (int i = 0; i < 10; i++) g.arrayTypeOfUsed[i] = new ControllerGame.OperationChiffreType { chiffreLeft = Chiffre.E_TYPE.FIRST, chiffreRight = Chiffre.E_TYPE.SECOND };
		g.arrayTimeByLevel = Enumerable.Repeat(timePerQuestion, 10).ToArray();
		g.m_BhvGameTimer = Make("Timer", root).AddComponent<BhvGameTimer>();
		// A challenge counts down from its lives; a table game counts up from zero.
		g.beginScore = defi ? lives : 0;
		if (defi)
		{
			UIDrawElementImagesGauge hearts = Piece<UIDrawElementImagesGauge>("Lives", root);
			// One heart image per life, at x 0, 1 and 2 when lives is 3.
			hearts.arrayImageToFill = Enumerable.Range(0, lives).Select(i => Make("Heart" + i, hearts.transform, i, 4).AddComponent<Image>()).ToArray();
			hearts.maxGaugeValue = lives;
			g.uiScore = hearts;
		}
		else
		{
			g.uiScore = Piece<UIDrawElementTextNumber>("Score", root);
			Make("Text", g.uiScore.transform).AddComponent<Text>();
		}

		// The keypad widget: the keyboard with its keys, the answer card showing what is typed
		BhvLerpToTarget keyboardLerp = Lerp(Make("Keyboard", root, 0, -8), Make("KeyboardSlot", root, 0, -3).transform);
		UIKeyboard keyboard = keyboardLerp.gameObject.AddComponent<UIKeyboard>();
		// Three characters fit the largest product, 100, and also 101, the wrong answer that
		// Answer types for it.
		keyboard.maxCharacter = 3;
		for (int d = 0; d < 10; d++)
		{
			string digit = d.ToString();
			// Keys are added in digit order under the keyboard, so Answer finds digit d at index d
			// of its buttons; any other Button under the keyboard would shift those indexes.
			Make("Key" + d, keyboard.transform).AddComponent<Button>().onClick.AddListener(() => keyboard.AddCharacter(digit));
		}
		BhvLerpToTarget answerCard = Lerp(Make("AnswerCard", root, 4, 8), Make("AnswerCardSlot", root, 4, 0).transform);
		CheckCross(answerCard.gameObject);
		Make("Text", answerCard.transform).AddComponent<TextMesh>();
		keypad = Widget<BhvOperationQuestionKeyboard>(root, widgets);
		keypad.keyboard = keyboard;
		keypad.lerpCardAnswer = answerCard;

		ControllerGamePlay play = g as ControllerGamePlay;
		// The result cards and the answer place exist only in a table game; a challenge has only
		// the keypad.
		if (play)
		{
			// The card widget: three result cards to drag onto the answer place
			answerPlace = Make("AnswerPlace", root).transform;
			// The Destination takes one card at a time; the colliders give touches and drops a 1.5
			// by 1.5 hit area.
			answerPlace.gameObject.AddComponent<Destination>().nbMaxObject = 1;
			answerPlace.gameObject.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 1f);
			var slots = new Transform[3];
			var holders = new BhvLerpToTarget[3];
			for (int i = 0; i < 3; i++)
			{
				// Slots at x -3, 0 and 3 on y -3; the holders start below them at y -8 and move
				// up.
				slots[i] = Make("AnswerSlot" + i, root, 3 * i - 3, -3).transform;
				GameObject holder = Make("Answer" + i, root, 3 * i - 3, -8);
				holder.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 1f);
				holders[i] = Lerp(holder);
				BhvDragAndDrop drag = holder.AddComponent<BhvDragAndDrop>();
				// The answer place is where drags target; transformIdle is the slot that the last
				// test sees a released card return to.
				drag.defaultDestination = answerPlace.gameObject;
				drag.transformIdle = slots[i];
				CheckCross(holder);
			}
			BhvCheckCross noAnswer = CheckCross(Make("NoAnswer", root));
			card = Widget<BhvOperationQuestionCard>(root, widgets);
			card.arrayTransformCardAnswer = slots;
			card.arrayLerpCardAnswer = holders;
			card.checkCrossNoAnswer = noAnswer;
			play.bhvOperationQuestionCard = card;
			play.bhvOperationQuestionKeyboard = keypad;
		}
		else
			((ControllerGameDefi)(ControllerGame)g).bhvOperationQuestionKeyboard = keypad;

		// The result screen: the note card (moves in, turns), then the table's recap or the cup
		Transform result = Make("Result", root).transform;
		// The challenge result adds the cup; the table result has the per-operation recap, the
		// coins text and the revision popup.
		BhvGameResultat resultat = defi ? result.gameObject.AddComponent<BhvGameResultatDefi>() : result.gameObject.AddComponent<BhvGameResultat>();
		GameObject noteObject = Make("Note", result, 0, -8);
		Lerp(noteObject, Make("NoteSlot", root).transform);
		resultat.bhvPlayNoteResult = note = noteObject.AddComponent<BhvPlayNoteResult>();
		note.textNbGoodResult = Make("Good", noteObject.transform).AddComponent<TextMesh>();
		note.textNbOperations = Make("Questions", noteObject.transform).AddComponent<TextMesh>();
		if (defi)
		{
			cup = Make("Cup", result).AddComponent<BhvDefiResultatCup>();
			cup.textWin = Make("Win", cup.transform).AddComponent<Text>();
			cup.textLoose = Make("Lose", cup.transform).AddComponent<Text>();
			cup.drawElementAnimationsSpine = Make("Trophy", cup.transform).AddComponent<UIDrawElementAnimationsSpine>();
			cup.drawElementAnimationsSpine.skeletonAnimation = Make("Spine", cup.transform).AddComponent<SkeletonAnimation>();
			cup.drawElementAnimationsSpine.arrayAnimationsName = new[] { "0", "1", "2", "3" };
			((BhvGameResultatDefi)resultat).bhvDefiResultatCup = cup;
		}
		else
		{
			BhvPlayResultatRecapByOperation recap = Make("Recap", result).AddComponent<BhvPlayResultatRecapByOperation>();
			recap.arrayGauge = Enumerable.Range(1, 10).Select(i => Make("Gauge" + i, recap.transform).AddComponent<UIDrawElementImagesGauge>()).ToArray();
			recap.trainingFront = Make("TrainingFront", recap.transform);
			resultat.bhvPlayResultatRecapByOperation = recap;
			resultat.textMoneyTable = Make("Money", result).AddComponent<UITextMoneyTable>();
			// The coins text and every learn button are tied to this table.
			resultat.textMoneyTable.table = table;
			Make("Text", resultat.textMoneyTable.transform).AddComponent<Text>();

			g.popupRevision = Make("PopupRevision", root).AddComponent<UIPopup>();
			g.popupRevision.gameObject.SetActive(false);
			BhvPopupPlayRevision revision = g.popupRevision.gameObject.AddComponent<BhvPopupPlayRevision>();
			// Ten learn buttons, one for each right-hand number from 1 to 10, and four places, the
			// number of buttons the revision test sees shown.
			revision.arrayButtonLearnPage = Enumerable.Range(1, 10).Select(r =>
			{
				LoadLearnPage learn = Make("Learn" + r, revision.transform).AddComponent<LoadLearnPage>();
				learn.operationLeftChiffre = table; learn.operationRightChiffre = r;
				return learn;
			}).ToArray();
			revision.arrayTransformButton = Enumerable.Range(0, 4).Select(i => Make("Place" + i, revision.transform, i, 0).transform).ToArray();
		}
		g.bhvGameResultat = resultat;
		// The round's progress bar between its two markers, its effects left unset.
		g.drawRatioBroom = Make("Broom", root).AddComponent<UIDrawElementImageRatio>();
		g.drawRatioBroom.imageToFill = Make("Fill", g.drawRatioBroom.transform).AddComponent<Image>();
		g.drawRatioBroom.transformPosBegin = Make("BroomBegin", root, -4).transform;
		g.drawRatioBroom.transformPosEnd = Make("BroomEnd", root, 4).transform;
		g.buttonRestart = MakeButton("Restart", root, g.ButtonRestart);
		g.buttonMenu = MakeButton("Menu", root, g.ButtonMenu);
		g.buttonMenu.gameObject.AddComponent<LoadPage>();
		g.transformButtonMenuOnly = Make("MenuOnly", root, 0, -4).transform;
		// Runs last, so a test's values win over the defaults set above.
		values(g);

		// Widgets stay off until the root is on, and the controller starts last, so it finds every
		// piece in place.
		root.gameObject.SetActive(true);
		foreach (GameObject widget in widgets) widget.SetActive(true);
		controller.SetActive(true);
	}

	protected static void Finger(Vector3 world, TouchPhase phase, int frames = 1)
	{
		// Input takes screen positions, so the world point is projected through the main camera.
		Vector3 screen = Camera.main.WorldToScreenPoint(world);
		Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(screen.x, screen.y), phase = phase });
		// Each frame advances 1/30 s with the touch held in this phase.
		for (int i = 0; i < frames; i++) EngineLoop.Frame(1f / 30f);
	}

	protected static void Drag(Transform card, Vector3 to)
	{
		Finger(card.position, TouchPhase.Began);
		// Fifteen Moved frames, half a second, give the card time to follow the finger before it
		// is released.
		Finger(to, TouchPhase.Moved, 15);
		Finger(to, TouchPhase.Ended);
	}

	/// <summary>The menu's table button (UIButtonTablePlay and LoadPage) to the Play scene; the boot gives the lite edition.</summary>
	protected void EnterPlay(int table, bool training, bool lite = false)
	{
		if (!lite) BuyFullVersion();
		// The builder runs when the scene loads and sets the table, the question count and a
		// training banner.
		EngineLoop.sceneBuilders["Play" + table] = () => Build<ControllerGamePlay>(table, g => { g.table = table; g.nbQuestions = nbQuestions; g.bannerTraining = Make("Banner", null); });
		GameObject go = new GameObject("ButtonTablePlay");
		go.AddComponent<LoadPage>().sceneType.value = ManagerScene.SCENE_TAG_MENU_PLAY;
		UIButtonTablePlay button = go.AddComponent<UIButtonTablePlay>();
		button.m_table = table;
		button.m_Training = training;
		button.ButtonTablePlay();
		// game is set by Build, so this waits until the scene load has built the screen and
		// finished.
		Assert.True(EngineLoop.RunUntil(() => game != null && !app.managerScene.IsLoading()));
	}

	protected static void SetLevel(int left, int right, int level, int subLevel = 0)
	{
		OperationDesc.OperationDescInfos infos = AppControllerEduc04.appControllerEduc04.managerOperationEduc04.FindOperationDesc(left, right).infos;
		// Writes straight into the operation data, so it must come before EnterPlay to shape the
		// round.
		infos.curLevel = level;
		infos.curSubLevel = subLevel;
	}

	protected static (int, int, bool) Level(int left, int right)
	{
		OperationDesc.OperationDescInfos infos = AppControllerEduc04.appControllerEduc04.managerOperationEduc04.FindOperationDesc(left, right).infos;
		return (infos.curLevel, infos.curSubLevel, infos.toRevise);
	}

	protected bool Ready(BhvOperationQuestion q)
	{
		// Not ready until the widget is active and unfinished, a number card sits under the left
		// lerp, and both question cards have arrived.
		if (q == null || !q.isActiveAndEnabled || q.IsFinished() || q.lerpCardQuestionLeft.GetComponentInChildren<Chiffre>() == null
			|| !q.lerpCardQuestionLeft.IsFinished() || !q.lerpCardQuestionRight.IsFinished())
			return false;
		if (q == card)
			return card.arrayLerpCardAnswer.All(holder => holder.IsFinished());
		return keypad.lerpCardAnswer.IsFinished() && keypad.keyboard.GetComponent<BhvLerpToTarget>().IsFinished();
	}

	/// <summary>Waits for the next question on screen: its widget and its numbers as the player reads them.</summary>
	protected (BhvOperationQuestion q, int left, int right) Ask()
	{
		BhvOperationQuestion q = null;
		// The card widget is tried first; in a challenge card is null, and Ready skips it. The
		// wait allows 300 steps of 1/30 s, which is 10 s.
		Assert.True(EngineLoop.RunUntil(() => (q = new BhvOperationQuestion[] { card, keypad }.FirstOrDefault(Ready)) != null, 1f / 30f, 300));
		// The numbers are read from the cards under the lerps, as the player sees them.
		return (q, q.lerpCardQuestionLeft.GetComponentInChildren<Chiffre>().value, q.lerpCardQuestionRight.GetComponentInChildren<Chiffre>().value);
	}

	/// <summary>Drags the right card (or another) onto the answer place, or types the product (or one more); validates; Next after a wrong answer.</summary>
	protected void Answer(BhvOperationQuestion q, int product, bool right)
	{
		if (q == card)
			Drag(card.arrayLerpCardAnswer.First(h => (h.GetComponentInChildren<OperationResultat>().value == product) == right).transform, answerPlace.position);
		else
			foreach (char digit in (right ? product : product + 1).ToString())
				keypad.keyboard.GetComponentsInChildren<Button>()[digit - '0'].OnPointerClick(null);
		Assert.True(EngineLoop.RunUntil(() => q.buttonValidation.isActiveAndEnabled, 1f / 30f, 60));
		q.buttonValidation.OnPointerClick(null);
		// A right answer may end the question here; a wrong one shows Next first.
		Assert.True(EngineLoop.RunUntil(() => q.IsFinished() || q.buttonNext.isActiveAndEnabled, 1f / 30f, 300));
		q.buttonNext.OnPointerClick(null);
		Assert.True(EngineLoop.RunUntil(q.IsFinished, 1f / 30f, 300));
	}

	/// <summary>Answers each question right or wrong by its numbers, to the end of the round (the menu button shows).</summary>
	protected List<(BhvOperationQuestion q, int left, int right)> PlayRound(int count, Func<int, int, bool> right)
	{
		var asked = new List<(BhvOperationQuestion q, int left, int right)>();
		for (int i = 0; i < count; i++)
		{
			asked.Add(Ask());
			Answer(asked[i].q, asked[i].left * asked[i].right, right(asked[i].left, asked[i].right));
		}
		// Waits up to 600 steps for the result screen's menu button.
		Assert.True(EngineLoop.RunUntil(() => game.buttonMenu.isActiveAndEnabled, 1f / 30f, 600));
		return asked;
	}
}

/// <summary>Playing a table (ControllerGamePlay): its questions, the answer widgets, levels, score, result screen.</summary>
public class GameplayTests : GameScreenTest
{
	[Fact]
	public void ATableAsksEachOperationOnceByCardsOrKeypadMovesLevelsAndTurnsTheScoreIntoCoins()
	{
		// Operations 3×1 to 3×5 are at level 1 and 3×6 to 3×10 at level 5; the asserts below tie
		// level 1 to cards and level 5 to the keypad.
		for (int r = 1; r <= 10; r++) SetLevel(3, r, r <= 5 ? 1 : 5);
		EnterPlay(3, false);

		// Only 3×2 and 3×7 are answered wrong, leaving 8 right: four at level 1 scoring 1 each and
		// four at level 5 scoring 5 each, 4 + 20 = 24.
		var asked = PlayRound(10, (l, r) => r != 2 && r != 7);

		Assert.Equal(Enumerable.Range(1, 10), asked.Select(a => a.right).OrderBy(r => r));
		Assert.All(asked, a => Assert.Equal((3, a.right <= 5 ? (BhvOperationQuestion)card : keypad), (a.left, a.q)));
		// A right answer raises the sub-level, and a wrong one resets it to 0 and marks the
		// operation to revise; at level 5 a wrong answer also drops the level to 4.
		Assert.Equal((1, 1, false), Level(3, 1));
		Assert.Equal((1, 0, true), Level(3, 2));
		Assert.Equal((5, 1, false), Level(3, 6));
		Assert.Equal((4, 1, true), Level(3, 7));
		// A right answer scores its level: 4 at level 1 and 4 at level 5.
		Assert.Equal(24, game.curScore);
		Assert.Equal(24, Meta.GetMoneyFromTable(3));
		Assert.Equal("24", game.bhvGameResultat.textMoneyTable.GetComponentInChildren<Text>().text);
		Assert.Equal(("8", "10"), (note.textNbGoodResult.text, note.textNbOperations.text));
		// The progress bar is full after all ten questions.
		Assert.Equal(1f, game.drawRatioBroom.imageToFill.fillAmount);
		Assert.True(game.buttonRestart.isActiveAndEnabled);
		// Two misses keep table 3's challenge locked.
		Assert.False(Meta.IsTableDefiUnlocked(3));
	}

	[Fact]
	public void TheLiteEditionAsksHalfARoundOfOperationsFourToSevenAndAFullTableUnlocksItsChallenge()
	{
		// All at level 5; 2×4 to 2×7 get sub-level 0 and the rest get 1.
		for (int r = 1; r <= 10; r++) SetLevel(2, r, 5, r >= 4 && r <= 7 ? 0 : 1);
		// Eight are asked for, yet the lite round asks four.
		nbQuestions = 8;
		EnterPlay(2, false, true);

		var asked = PlayRound(4, (l, r) => true);

		Assert.Equal(new[] { 4, 5, 6, 7 }, asked.Select(a => a.right).OrderBy(r => r));
		Assert.True(Meta.IsTableDefiUnlocked(2));
		// The lite result hides Restart, and its menu button goes to the purchase menu.
		Assert.False(game.buttonRestart.isActiveAndEnabled);
		game.buttonMenu.OnPointerClick(null);
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MenuIAP"));
	}

	[Fact]
	public void TrainingHasNoTimerNoCoinsAndKeepsTheLevels()
	{
		// Half a second per question, while the test waits two seconds before answering: a running
		// timer would have ended the question first.
		timePerQuestion = 0.5f;
		nbQuestions = 2;
		EnterPlay(4, true);

		var first = Ask();
		Frames(2f);
		Answer(first.q, first.left * first.right, true);
		var second = Ask();
		Answer(second.q, second.left * second.right, false);
		Assert.True(EngineLoop.RunUntil(() => game.buttonMenu.isActiveAndEnabled));

		// The right answer leaves level 1 at sub-level 0; the wrong one only marks the operation
		// to revise.
		Assert.Equal((1, 0, false), Level(4, first.right));
		Assert.Equal((1, 0, true), Level(4, second.right));
		Assert.Equal(0, Meta.GetMoneyFromTable(4));
		Assert.False(game.uiScore.gameObject.activeSelf);
		Assert.True(((ControllerGamePlay)game).bannerTraining.activeSelf);
		Assert.True(game.bhvGameResultat.bhvPlayResultatRecapByOperation.trainingFront.activeSelf);
	}

	[Fact]
	public void AfterTooManyWrongAnswersTheMenuButtonOpensTheRevisionPopupWithTheMostMissedOperationsOnceThenLoadsTheMenu()
	{
		EnterPlay(5, false);
		// The first round misses 5×1; after Restart the second misses the odd numbers 1, 3, 5, 7
		// and 9, so 5×1 is missed twice.
		PlayRound(10, (l, r) => r != 1);
		game.buttonRestart.OnPointerClick(null);

		PlayRound(10, (l, r) => r % 2 == 0);

		Assert.False(game.buttonRestart.isActiveAndEnabled);
		// With Restart hidden, the menu button moves to the menu-only place.
		Assert.Equal(game.transformButtonMenuOnly.localPosition, game.buttonMenu.transform.localPosition);
		game.buttonMenu.OnPointerClick(null);
		// The first click opens the popup instead of leaving the game.
		Frames(0.1f);
		Assert.True(game.popupRevision.isOpen);
		BhvPopupPlayRevision revision = game.popupRevision.GetComponent<BhvPopupPlayRevision>();
		int[] shown = revision.arrayButtonLearnPage.Where(b => b.gameObject.activeSelf).Select(b => b.operationRightChiffre).ToArray();
		Assert.Equal(4, shown.Length);
		// Four of the five odd operations show, with the twice-missed 5×1 first.
		Assert.Equal(1, shown[0]);
		Assert.All(shown, r => Assert.Equal(1, r % 2));
		for (int i = 0; i < 4; i++)
			Assert.Equal(revision.arrayTransformButton[i].localPosition, revision.arrayButtonLearnPage[shown[i] - 1].transform.localPosition);

		game.popupRevision.Close();
		Frames(0.5f);
		// A second click, after the popup has closed, loads the main menu.
		game.buttonMenu.OnPointerClick(null);
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MenuMain"));
	}

	[Fact]
	public void ACardReleasedOffTheAnswerPlaceGoesBackAndTimeRunningOutLocksTheCardsAndCountsWrong()
	{
		timePerQuestion = 2f;
		nbQuestions = 1;
		EnterPlay(6, false);
		var question = Ask();
		BhvDragAndDrop drag = card.arrayLerpCardAnswer[0].GetComponent<BhvDragAndDrop>();

		// Released at (5, 0), away from the answer place, so the card goes back to slot 0 and
		// Validate stays hidden.
		Drag(drag.transform, new Vector3(5f, 0f, 10f));
		Frames(0.5f);
		Assert.True(drag.IsInIdle());
		Assert.Equal(card.arrayTransformCardAnswer[0].position, drag.transform.position);
		Assert.False(card.buttonValidation.isActiveAndEnabled);

		// Two more seconds use up the 2 s question time.
		Frames(2f);
		// A touch held for ten frames no longer picks up the card.
		Finger(drag.transform.position, TouchPhase.Began, 10);
		Assert.True(drag.IsInIdle());
		Finger(drag.transform.position, TouchPhase.Ended);
		Assert.True(card.checkCrossNoAnswer.cross.activeSelf);
		Assert.True(EngineLoop.RunUntil(() => card.buttonNext.isActiveAndEnabled));
		Frames(0.5f);
		// The card showing the product is moved onto the answer place with its check shown.
		BhvLerpToTarget rightCard = card.arrayLerpCardAnswer.First(h => h.GetComponentInChildren<OperationResultat>().value == question.left * question.right);
		Assert.Equal(answerPlace.position, rightCard.transform.position);
		Assert.True(rightCard.GetComponent<BhvCheckCross>().check.activeSelf);
		card.buttonNext.OnPointerClick(null);
		Assert.True(EngineLoop.RunUntil(() => game.buttonMenu.isActiveAndEnabled));
		// A timed-out question counts as wrong: sub-level 0, marked to revise, and no coins.
		Assert.Equal((1, 0, true), Level(6, question.right));
		Assert.Equal(0, Meta.GetMoneyFromTable(6));
	}
}
