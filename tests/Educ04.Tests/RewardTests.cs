/*
 * Tests the reward shop of table 3, built in code. OpenShop registers a builder for the "Reward3"
 * scene and opens that page from the menu. The builder creates the price dialog, the error dialog,
 * the ControllerReward that uses them, and two items made by Item. It stores them in m_Price,
 * m_Error and m_Items, so those fields always point at the objects of the latest build. The test
 * spends table coins on one item through the confirm button, sees the other item open the error
 * dialog, and checks that the purchase is still there after a restart.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The reward shop of a table: its coins buy the table's rewards through the price dialog.</summary>
public class RewardTests : GameTest
{
	/// <summary>
	/// Reads the metagame manager from the app that GameTest supplies, so it follows the new app
	/// after Restart.
	/// </summary>
	ManagerMetaGameEduc04 MetaGame { get { return app.managerMetagameEduc04; } }

	/// <summary>
	/// These three fields are set only inside the Reward3 scene builder, so they are unset until
	/// OpenShop runs and are replaced on every rebuild.
	/// </summary>
	BhvRewardDialogBoxPrice m_Price;
	UIPopup m_Error;
	BhvBuyItem[] m_Items;

	/// <summary>An item of table 3 (rewards 1 and 2 cost 20 and 30 coins at the start), its buy button in front of the camera.</summary>
	static BhvBuyItem Item(int rewardId)
	{
		// The object stays inactive while the fields are wired, so BhvBuyItem's Awake and OnEnable
		// do not run until SetActive(true) below, when every field is already set.
		GameObject go = new GameObject("Item" + rewardId);
		go.SetActive(false);
		BhvBuyItem item = go.AddComponent<BhvBuyItem>();
		item.table = 3;
		item.rewardId = rewardId;
		// The dialog index is zero-based, so reward 1 maps to arrayRewardObject[0], the object the
		// test expects to see when it buys reward 1.
		item.dialogBoxRewardIndex = rewardId - 1;
		item.textPrice = Stage.Make("Price", go.transform);
		item.textPrice.AddComponent<Text>();
		item.rewardBlack = Stage.Make("Silhouette", go.transform);
		item.reward = Stage.Make("Reward", go.transform);
		item.textMoneyTable = Stage.Make("Coins", go.transform).AddComponent<UITextMoneyTable>();
		item.textMoneyTable.table = 3;
		item.textMoneyTable.gameObject.AddComponent<Text>();
		item.buttonBuyCollider = Stage.Make("Buy", go.transform).AddComponent<ButtonWithRenderer>();
		// x = 2 * rewardId - 3 puts reward 1 at x = -1 and reward 2 at x = 1, both at z = 5, so
		// the two buy buttons sit apart and Stage.Tap reaches the intended one.
		item.buttonBuyCollider.transform.position = new Vector3(2f * rewardId - 3f, 0f, 5f);
		item.buttonBuyCollider.OnClick.AddPersistentListener(item.TryBuyItem);
		go.SetActive(true);
		return item;
	}

	/// <summary>The shop of table 3 (scene "Reward3"), opened from the menu; each dialog's buttons close its popup.</summary>
	void OpenShop()
	{
		// The builder runs each time the Reward3 scene is reached, including after Restart, so it
		// must rebuild everything rather than reuse earlier objects.
		EngineLoop.sceneBuilders["Reward3"] = () =>
		{
			GameObject price = new GameObject("DialogPrice");
			price.SetActive(false);
			UIPopup pricePopup = price.AddComponent<UIPopup>();
			m_Price = price.AddComponent<BhvRewardDialogBoxPrice>();
			m_Price.textPrice = Stage.Make("Price", price.transform).AddComponent<Text>();
			m_Price.textMoney = Stage.Make("Money", price.transform).AddComponent<Text>();
			m_Price.arrayRewardObject = new[] { Stage.Make("Reward1", price.transform), Stage.Make("Reward2", price.transform) };
			// Confirm and Cancel both close the price popup, so the test can see from the popup's
			// inactive object that the dialog is gone after a purchase.
			m_Price.buttonConfirm = Stage.Button("Confirm", pricePopup.Close, price.transform);
			m_Price.arrayButtonCancel = new[] { Stage.Button("Cancel", pricePopup.Close, price.transform) };
			price.SetActive(true);

			GameObject error = new GameObject("DialogError");
			error.SetActive(false);
			m_Error = error.AddComponent<UIPopup>();
			error.AddComponent<BhvRewardDialogBoxError>();
			Stage.Button("Ok", m_Error.Close, error.transform);
			error.SetActive(true);

			GameObject go = new GameObject("Rewards");
			go.SetActive(false);
			ControllerReward shop = go.AddComponent<ControllerReward>();
			shop.bhvRewardDialogBoxPrice = m_Price;
			shop.bhvRewardDialogBoxError = error.GetComponent<BhvRewardDialogBoxError>();
			go.SetActive(true);
			m_Items = new[] { Item(1), Item(2) };
		};
		// This opens the reward page for table 3, which the builder above is keyed to as
		// "Reward3".
		Stage.PageButton(ManagerScene.SCENE_TAG_MENU_REWARD, 3).ButtonLoadPage();
		Assert.True(Stage.Reached("Reward3"));
	}

	[Fact]
	public void CoinsEnoughBuyTheRewardThroughThePriceDialogWhichStaysBoughtAfterARestartAndTooFewOpenTheError()
	{
		Stage.NewProfile(app);
		// 25 coins lies between the two prices (20 and 30), so reward 1 can be bought and reward 2
		// cannot.
		MetaGame.AddMoneyToTable(3, 25);
		OpenShop();
		BhvBuyItem item = m_Items[0];
		Assert.Equal("20", item.textPrice.GetComponent<Text>().text);
		Assert.True(item.rewardBlack.activeSelf);
		Assert.False(item.reward.activeSelf);

		// Reward 2 costs 30, which is more than the 25 coins, so only the error popup opens and
		// the coin count stays at 25.
		Stage.Tap(m_Items[1].buttonBuyCollider);
		Assert.True(m_Error.isOpen);
		Assert.False(m_Price.gameObject.activeSelf);
		Stage.Click(m_Error.GetComponentInChildren<Button>());
		Assert.False(m_Error.gameObject.activeSelf);
		Assert.Equal(25, MetaGame.GetMoneyFromTable(3));

		Stage.Tap(item.buttonBuyCollider);
		Assert.True(m_Price.GetComponent<UIPopup>().isOpen);
		// The dialog shows the item's price and the table's current coins, both as plain numbers.
		Assert.Equal(("20", "25"), (m_Price.textPrice.text, m_Price.textMoney.text));
		Assert.True(m_Price.arrayRewardObject[0].activeSelf);
		Assert.False(m_Price.arrayRewardObject[1].activeSelf);
		Stage.Click(m_Price.buttonConfirm);
		Assert.False(m_Price.gameObject.activeSelf);
		// 25 - 20 leaves 5 coins, and only reward 1 is marked as bought.
		Assert.Equal(5, MetaGame.GetMoneyFromTable(3));
		Assert.True(MetaGame.IsRewardAlreadyBuy(3, 1));
		Assert.False(MetaGame.IsRewardAlreadyBuy(3, 2));
		// The item changes its visuals over frames, so 1.5 seconds pass before it is checked.
		Frames(1.5f);
		Assert.True(item.reward.activeSelf);
		Assert.False(item.rewardBlack.activeSelf);
		Assert.False(item.textPrice.activeSelf);
		Assert.False(item.buttonBuyCollider.gameObject.activeSelf);
		Assert.Equal("5", item.textMoneyTable.GetComponent<Text>().text);

		// Leaving the shop saves; the next start shows it bought.
		Stage.Make("Back").AddComponent<LoadPreviousPage>().ButtonLoadPreviousPage();
		Assert.True(Stage.Reached("MenuMain"));
		// After the restart OpenShop rebuilds the scene, so m_Items holds new objects whose state
		// can come only from the save.
		Restart();
		OpenShop();
		Assert.True(m_Items[0].reward.activeSelf);
		Assert.False(m_Items[0].rewardBlack.activeSelf);
		Assert.True(m_Items[1].rewardBlack.activeSelf);
		Assert.Equal(5, MetaGame.GetMoneyFromTable(3));
	}
}
