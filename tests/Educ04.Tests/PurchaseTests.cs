/*
 * Builds the store screen from bare GameObjects in StoreScreen and drives purchase and restore
 * through it. It reads the popups, the error text, ManagerIAP.IsLite and the OneSignal tags. The
 * constructor hooks the log, appends localized texts for three failure keys and maps each
 * PurchaseFailureReason to its key on ManagerIAP, so the error popup shows a readable message. Buy
 * is guarded: buyButton opens the parental gate, and only a valid birth year forwards the click to
 * the InAppButton. Dispose unhooks the log, clears the shared OneSignal tags and fails the test if
 * any error or exception was logged.
 */
using System;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Meta = ManagerMetaGameEduc04;

/// <summary>
/// The full-version purchase: the store screen is built as MenuIAP holds it (StoreScreen),
/// its Buy button goes through the parental gate to InAppButton, InAppController and ManagerIAP, and
/// the billing stand-in answers unpaid unless the test itself makes it answer paid.
/// </summary>
public class PurchaseTests : GameTest
{
	/// <summary>
	/// These are localization entries for the three failure keys, appended to LanguageManager so
	/// that errorText can show them.
	/// </summary>
	const string Texts = "<root><data name=\"IAP_Declined\"><value>Payment declined</value></data>"
		+ "<data name=\"IAP_Unavailable\"><value>Not for sale</value></data><data name=\"IAP_Unknown\"><value>Restore failed</value></data></root>";
	readonly StoreScreen store;
	readonly List<string> m_Errors = new List<string>();

	public PurchaseTests()
	{
		Application.logMessageReceived += OnLog;
		LanguageManager.Instance.AppendLanguageWithTextData(Texts);
		// The boot scene's failure texts, by reason.
		AddFailureText(PurchaseFailureReason.PaymentDeclined, "IAP_Declined");
		AddFailureText(PurchaseFailureReason.ProductUnavailable, "IAP_Unavailable");
		AddFailureText(PurchaseFailureReason.Unknown, "IAP_Unknown");
		store = new StoreScreen();
		// Lets the controller, activated at the end of the StoreScreen constructor, run a few
		// frames before any test acts.
		Frames(0.1f);
	}

	void OnLog(string text, string stackTrace, LogType type) { if (type == LogType.Exception || type == LogType.Error) m_Errors.Add(text); }

	public override void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		// sentTags is static, so it is cleared here so that one test's tags do not reach the next.
		OneSignal.sentTags.Clear();
		base.Dispose();
		// The assert comes after base.Dispose, so the base cleanup runs even when errors were
		// logged.
		Assert.Empty(m_Errors);
	}

	void AddFailureText(PurchaseFailureReason reason, string key)
	{
		// The failure text for a reason is found through this list by its reason.
		app.managerIAP.listPurchaseFailureTextError.Add(new ManagerIAP.PurchaseFailureTextError { purchaseFailureReason = reason, textLocalizedKey = key });
	}

	/// <summary>
	/// Runs the button's click handler directly, with no pointer event.
	/// </summary>
	static void Click(Button button) { button.OnPointerClick(null); }

	void TypeYear(int year)
	{
		// D4 pads to four digits, matching the keyboard's maxCharacter of 4; each digit is typed
		// as its own character.
		foreach (char digit in year.ToString("D4")) store.keyboard.AddCharacter(digit.ToString());
	}

	/// <summary>The Buy button, then a parent's birth year on the gate.</summary>
	void BuyAsParent()
	{
		Click(store.buyButton);
		Assert.True(store.gatePopup.isOpen);
		// A birth year 40 years back falls inside the range the gate accepts.
		TypeYear(DateTime.Now.Year - 40);
		Click(store.validate);
		// The in-progress popup must open within the bounded wait.
		Assert.True(EngineLoop.RunUntil(() => store.popupInProgress.isOpen, 1f / 30f, 10));
	}

	[Fact]
	public void BuyingBehindTheGateShowsTheDeclineThenAPaidAnswerUnlocksTheFullVersionForGood()
	{
		// The start is the lite edition; its save says lite.
		app.managerSave.SaveDataGeneric();
		// Flags the lite-only discover button as just unlocked, so that the save check below can
		// show the flag is dropped.
		app.managerMetagameEduc04.SetButtonJustUnlockedDesc(true, Meta.E_BUTTON_TYPE.MENU_DISCOVER_CHIFFRE_4_LITE, 4, -1);
		int completed = 0;
		// Counts onComplete across both attempts; the declined attempt must not add to it.
		store.buy.onComplete.AddListener(() => completed++);

		BuyAsParent();
		Frames(0.2f);
		Assert.False(store.popupInProgress.isOpen);
		Assert.True(store.popupError.isOpen);
		// With no paid answer the purchase fails as PaymentDeclined, and the popup shows the text
		// mapped to it in the constructor.
		Assert.Equal("Payment declined", store.errorText.text);
		Assert.True(app.managerIAP.IsLite);
		store.popupError.Close();
		Frames(0.1f);
		// timeScale is back at 1 once the error popup is closed.
		Assert.Equal(1f, Time.timeScale);
		Assert.True(store.buyButton.gameObject.activeSelf);

		BuyAsParent();
		// Makes the store answer paid for the full-version product.
		Assert.True(UnityPurchasing.CompletePurchaseForTest(Program.FullVersionProductId));
		Frames(0.2f);
		Assert.Equal(1, completed);
		Assert.False(store.popupError.isOpen);
		Assert.False(app.managerIAP.IsLite);
		Assert.Equal("true", OneSignal.sentTags["FullVersion"]);
		// The lite-only button's "just unlocked" flag is dropped: that button is gone in the full version.
		var profile = new SaveDataSpecificEduc04();
		// Writing the profile data into a fresh object shows what a save would now hold.
		app.managerMetagameEduc04.WriteSaveDataSpecific(profile);
		Assert.Empty(profile.arrayButtonJustUnlockedDesc);

		Restart();
		Assert.False(app.managerIAP.IsLite);
	}

	[Fact]
	public void TheGateOpensItsActionOnlyForAFullYearOfAnAgeAboveTheLimitAndUnder120()
	{
		int bought = 0;
		var action = new UnityEngine.Events.UnityEvent();
		action.AddListener(() => bought++);
		int year = DateTime.Now.Year;
		store.gate.Open(action);
		TypeYear(year - 100);
		// Only three digits are left, so Validate is not interactable until four are typed.
		store.keyboard.DeleteOneChar();
		Assert.False(store.validate.interactable);

		// Ages of exactly ageLimit and exactly 120 are both refused, so the accepted age lies
		// strictly between them.
		foreach (int refused in new[] { year - store.gate.ageLimit, year - 120 })
		{
			store.keyboard.DeleteAll();
			TypeYear(refused);
			Assert.True(store.validate.interactable);
			Click(store.validate);
			Assert.Equal(0, bought);
			// A refused year clears the entry, so the first letter is empty again.
			Assert.Equal("", store.letters[0].text);
		}
		// An age of 119 passes: the action runs once and the gate closes.
		TypeYear(year - 119);
		Click(store.validate);
		Assert.Equal(1, bought);
		Assert.False(store.gatePopup.isOpen);

		// The approval is used up: validating again, without a new Open, does nothing.
		TypeYear(year - 30);
		// bought stays at 1 here, as the count of 2 after the next Open shows.
		store.gate.ButtonValidDate();
		store.gate.Open(action);
		// ageLimit + 1 is the youngest accepted age.
		TypeYear(year - store.gate.ageLimit - 1);
		Click(store.validate);
		Assert.Equal(2, bought);
	}

	[Fact]
	public void AProductTheStoreLacksAndARestoreOffApplePlatformsShowTheTextOfTheirReason()
	{
		Assert.False(store.restore.gameObject.activeSelf);
		// An id the store does not sell fails as ProductUnavailable.
		store.buy.productId = "unknown_product";
		store.buy.ButtonOnClick();
		Frames(0.2f);
		Assert.True(store.popupError.isOpen);
		Assert.Equal("Not for sale", store.errorText.text);
		store.popupError.Close();
		Frames(0.1f);

		int restored = 0;
		store.restore.onComplete.AddListener(() => restored++);
		// Off Apple platforms a restore fails with the Unknown reason.
		store.restore.ButtonOnClick();
		Frames(0.2f);
		Assert.True(store.popupError.isOpen);
		Assert.Equal("Restore failed", store.errorText.text);
		store.popupError.Close();
		Frames(0.1f);
		Assert.Equal(1f, Time.timeScale);

		// On Apple platforms the store replays what was paid and the restore completes.
		Application.platform = RuntimePlatform.IPhonePlayer;
		// Paying first gives the restore something to replay, so restored reaches 1 and no error
		// popup shows.
		UnityPurchasing.CompletePurchaseForTest(Program.FullVersionProductId);
		store.restore.ButtonOnClick();
		Frames(0.2f);
		Assert.Equal(1, restored);
		Assert.False(store.popupError.isOpen);
	}

	/// <summary>The store screen as MenuIAP holds it: the controller, its popups, the Buy (through the gate) and Restore buttons.</summary>
	sealed class StoreScreen
	{
		/// <summary>
		/// These are the popups the controller and the gate open and close; the tests read isOpen
		/// on them.
		/// </summary>
		public readonly UIPopup popupError, popupInProgress, gatePopup;
		public readonly Text errorText;
		public readonly InAppButton buy, restore;
		public readonly Button buyButton, validate;
		public readonly ParentalControl gate;
		public readonly UIKeyboard keyboard;
		/// <summary>
		/// One Text per digit of the four-digit year, given to ParentalControl as arrayTextLetter.
		/// </summary>
		public readonly Text[] letters = new Text[4];

		public StoreScreen()
		{
			GameObject root = new GameObject("MenuIAP");
			popupError = Popup(root, "PopupError");
			GameObject text = Child(popupError.gameObject, "Text");
			errorText = text.AddComponent<Text>();
			// InAppController gets this as localizedTextError, and the tests read the resulting
			// message from errorText.
			SmartLocalization.Editor.LocalizedText localizedText = text.AddComponent<SmartLocalization.Editor.LocalizedText>();
			popupInProgress = Popup(root, "PopupPurchaseInProgress");

			// The gate: a popup (under its canvas) with a four-digit keyboard and a Validate button.
			gatePopup = Popup(Child(root, "ParentalCanvas"), "ParentalControl");
			keyboard = Child(gatePopup.gameObject, "Keyboard").AddComponent<UIKeyboard>();
			keyboard.maxCharacter = 4;
			for (int i = 0; i < letters.Length; i++) letters[i] = Child(gatePopup.gameObject, "Letter" + i).AddComponent<Text>();
			validate = Child(gatePopup.gameObject, "Validate").AddComponent<Button>();
			gate = gatePopup.gameObject.AddComponent<ParentalControl>();
			gate.keyboard = keyboard;
			gate.arrayTextLetter = letters;
			gate.validateButton = validate;
			// Validate runs the year check on ParentalControl.
			validate.onClick.AddListener(gate.ButtonValidDate);

			GameObject controllerObject = Child(root, "InAppController");
			// The controller's object stays inactive until every reference is set, so Awake and
			// OnEnable run with them at SetActive(true).
			controllerObject.SetActive(false);
			buyButton = Child(controllerObject, "ButtonBuy").AddComponent<Button>();
			buy = buyButton.gameObject.AddComponent<InAppButton>();
			buy.productId = Program.FullVersionProductId;
			ButtonParentControl parentControl = buyButton.gameObject.AddComponent<ButtonParentControl>();
			parentControl.parentConrol = gate;
			parentControl.OnValidParentControl.AddListener(buy.ButtonOnClick);
			// A click on Buy goes to ButtonParentControl, which opens the gate. Only a valid year
			// fires OnValidParentControl and then InAppButton.ButtonOnClick.
			buyButton.onClick.AddListener(parentControl.ButtonValid);
			restore = Child(controllerObject, "ButtonRestore").AddComponent<InAppButton>();
			// With restore set, this InAppButton acts as Restore and has no productId.
			restore.restore = true;
			InAppController controller = controllerObject.AddComponent<InAppController>();
			controller.popupError = popupError;
			controller.localizedTextError = localizedText;
			controller.popupPurchaseInProgress = popupInProgress;
			controller.buttonBuy = buyButton;
			controller.buttonRestore = restore.GetComponent<Button>();
			controller.transformButtonBuyUnique = Child(controllerObject, "BuyUniquePlace").transform;
			controllerObject.SetActive(true);
		}

		static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			// Parenting under the given object makes children follow its active state.
			go.transform.SetParent(parent.transform);
			return go;
		}

		/// <summary>A popup, hidden until opened.</summary>
		static UIPopup Popup(GameObject parent, string name)
		{
			GameObject go = Child(parent, name);
			// Deactivating before AddComponent delays UIPopup's Awake until the popup is first
			// activated.
			go.SetActive(false);
			return go.AddComponent<UIPopup>();
		}
	}
}
