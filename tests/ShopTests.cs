/*
 * Exercises the shop, bank, rewarded ads and banners against the running game. It checks labels
 * found by child path, the user's silver (read here as Gems) and item counts. OpenShop shows the
 * shop and waits three frames before returning it, and Item and Text walk transform paths such as
 * block_1/blockTable/item_1. Dispose asserts after each test that the player loop logged no
 * exceptions. One Recorder is registered with IntegrationsManager for the whole run and its list
 * is cleared before each check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using engine.integrations;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
	public override void Dispose()
	{
		Assert.Empty(PlayerLoop.Exceptions);
	}

	/// <summary>Hears the events the game sends to its outside services.</summary>
	class Recorder : IIntegration
	{
		/// <summary>
		/// Event types are stored in the order they arrive.
		/// </summary>
		public readonly List<IntegrationEventType> Sent = new List<IntegrationEventType>();
		public void OnEvent(IntegrationEvent e) { Sent.Add(e.Type); }
	}

	/// <summary>
	/// Kept static so the recorder is added only once; later tests reuse it through the null check.
	/// </summary>
	static Recorder _recorder;

	static int Gems { get { return UserController.Get.GetUserMoney(MoneyType.Silver); } }

	static int Ads { get { return UserController.Get.CurrentUser.stats.adsShown; } }

	static Transform Item(Component window, string path)
	{
		return window.transform.Find(path);
	}

	/// <summary>
	/// Transform.Find returns null for a missing path, and this then throws.
	/// </summary>
	static string Text(Transform t, string label)
	{
		return t.Find(label).GetComponent<UILabel>().text;
	}

	static ShopWindow OpenShop(ShopItemsBlockType block = ShopItemsBlockType.NONE)
	{
		ShopWindow.Show(block);
		PlayerLoop.Frames(3);
		return ShopWindow.Get;
	}

	[Fact]
	public void ShopShowsTheDataAndBuysWithGems()
	{
		var shop = OpenShop();
		Assert.Equal("500", shop.gems.text);
		Assert.Equal("Cubes", Text(shop.grid.transform, "block_1/title"));
		Assert.Equal("Creatures", Text(shop.grid.transform, "block_5/title"));
		var item = Item(shop.grid, "block_1/blockTable/item_1");
		Assert.Equal(new[] { "Many cubes", "x1.500", "450" }, new[] { Text(item, "title"), Text(item, "amount"), Text(item, "price") });

		// Buying costs 450 of the 500 gems, leaving 50, and raises artikul 20 to 1510.
		item.gameObject.SendMessage("OnBtnClick");
		Assert.Equal(50, Gems);
		Assert.Equal("50", shop.gems.text);
		Assert.Equal(1510, UserArtikulController.Get.GetUserArtikulCount(20));

		// Showing the shop while it is already open still leaves one instance.
		ShopWindow.Show();
		PlayerLoop.Frame();
		Assert.Single(UnityEngine.Object.FindObjectsOfType<ShopWindow>());
	}

	[Fact]
	public void ShopSortsItemsMarksNewOnesUntilSeenAndNeedsEnoughGems()
	{
		var shop = OpenShop();
		var first = Item(shop.grid, "block_1/blockTable/item_1").GetComponent<ShopItem>();
		var second = Item(shop.grid, "block_1/blockTable/item_2").GetComponent<ShopItem>();
		Assert.Equal("Cubes", second.title.text);
		Assert.Equal("x10", second.amount.text);
		// Only the first item carries the new mark.
		Assert.True(first.newSprite.gameObject.activeSelf);
		Assert.False(second.newSprite.gameObject.activeSelf);

		// The second buy, with 50 gems left, changes neither the gems nor the item count.
		first.OnBtnClick();
		first.OnBtnClick();
		Assert.Equal(50, Gems);
		Assert.Equal(1510, UserArtikulController.Get.GetUserArtikulCount(20));

		// Two frames after hiding let the window go before it is opened again; the reopened first
		// item has lost its new mark.
		ShopWindow.HideWindow();
		PlayerLoop.Frames(2);
		shop = OpenShop();
		Assert.False(Item(shop.grid, "block_1/blockTable/item_1").GetComponent<ShopItem>().newSprite.gameObject.activeSelf);
	}

	[Fact]
	public void ShopScrollsToABlockShowsBlockInfoAndLeadsToTheBank()
	{
		var shop = OpenShop(ShopItemsBlockType.PICK);
		// Opening at the PICK block scrolls down by exactly one cell height.
		Assert.Equal(shop.grid.cellHeight, shop.scroll.transform.localPosition.y);

		Item(shop.grid, "block_1").GetComponent<ShopBlock>().OnInfoBtnClick();
		Assert.Equal("Cubes catch creatures.", MessageWindow.Get.text.text);
		MessageWindow.Get.OnOkClick();
		PlayerLoop.Frames(2);

		// The creature block's info opens PokemonInfoWindow and hides the shop's container until
		// that window is closed.
		Item(shop.grid, "block_5").GetComponent<ShopBlock>().OnInfoBtnClick();
		PlayerLoop.Frame();
		Assert.Equal("Volty", PokemonInfoWindow.Get.title.text);
		Assert.False(shop.windowContainer.activeSelf);
		PokemonInfoWindow.Get.Hide();
		PlayerLoop.Frames(2);
		Assert.True(shop.windowContainer.activeSelf);

		// The plus-gems button closes the shop and opens the bank.
		shop.OnClickPlusGems();
		PlayerLoop.Frames(2);
		Assert.False(ShopWindow.IsShowWindow);
		Assert.True(BankWindow.IsShowWindow);
	}

	[Fact]
	public void BankShowsStorePricesAndTheUnpaidStoreGivesNoGems()
	{
		// A position with an unknown store key gets an empty price and gives no gems when bought.
		BankController.Get.Positions.Add(new BankData { key = "gems_unknown", moneyCount = 5 });
		BankWindow.Show();
		PlayerLoop.Frames(3);
		var table = BankWindow.Get.table.transform;
		var item = Item(BankWindow.Get.table, "block_1/blockTable/item_2");
		Assert.Equal("550", Text(item, "amount"));
		Assert.Equal("$4.99", Text(item, "price"));
		Assert.True(string.IsNullOrEmpty(Text(table, "block_1/blockTable/item_4/price")));

		// Without TestPaid neither click changes the 500 gems.
		item.gameObject.SendMessage("OnBtnClick");
		table.Find("block_1/blockTable/item_4").gameObject.SendMessage("OnBtnClick");
		Assert.Equal(500, Gems);
		// One paid purchase of 550 gives 500 + 550 = 1050. TestPaid is reset in finally so later
		// purchases stay unpaid.
		UM_InAppPurchaseManager.TestPaid = true;
		try
		{
			item.gameObject.SendMessage("OnBtnClick");
		}
		finally
		{
			UM_InAppPurchaseManager.TestPaid = false;
		}
		Assert.Equal(1050, Gems);
		Assert.Equal("1050", BankWindow.Get.gems.text);
	}

	[Fact]
	public void RewardedAdsGiveEachPlacesBonusAndCount()
	{
		// The BANK ad adds 20 gems (500 to 520), CATCH_MON gives 15 of artikul 20 and ON_START_APP
		// gives nothing. Each of the three ads is counted.
		AdsController.Get.ShowAd(IntegrationEventAdPlace.BANK);
		Assert.Equal(520, Gems);
		AdsController.Get.ShowAd(IntegrationEventAdPlace.CATCH_MON);
		Assert.Equal(15, UserArtikulController.Get.GetUserArtikulCount(20));
		AdsController.Get.ShowAd(IntegrationEventAdPlace.ON_START_APP);
		Assert.Equal(520, Gems);
		Assert.Equal(3, Ads);

		var shop = OpenShop();
		var header = shop.header.GetComponent<BoxCollider>();
		// Free gems add 20 more (540) and disable the header collider until just over a second has
		// passed.
		shop.OnClickFreeGems();
		Assert.Equal(540, Gems);
		Assert.Equal("540", shop.gems.text);
		Assert.False(header.enabled);
		PlayerLoop.Seconds(1.1f);
		Assert.True(header.enabled);
	}

	/// <summary>
	/// After the map is active, three more frames give any start-time window, such as the banner
	/// checked below, time to appear.
	/// </summary>
	static void Restart()
	{
		AppController.Get.ReloadApp();
		Until(() => MapScreen.Get.IsActive);
		PlayerLoop.Frames(3);
	}

	[Fact]
	public void BannersOfTheDataCountStartsAcrossRestartsLoadFromTheServerAndCountViews()
	{
		// Registers the shared recorder only on the first run of this test.
		if (_recorder == null) IntegrationsManager.Get.Add(_recorder = new Recorder());
		var banners = BannerController.Get;
		// Both data banners come due every second start; the first start counted 1.
		banners.ShowAd(IntegrationEventAdPlace.COMMON);
		// This call is not a due start, so no banner is shown.
		Assert.False(BannerWindow.IsShowWindow);
		// Cleared so only events from the restarted app are compared.
		_recorder.Sent.Clear();
		Restart();
		var window = BannerWindow.Get;
		Assert.True(window.BannerTexture.gameObject.activeSelf);
		Assert.False(window.animation.activeSelf);
		var output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		window.OnBannerClick();
		Console.SetOut(console);
		Assert.Contains("OpenURL: http://example.com/promo", output.ToString());
		Assert.Equal(new[] { IntegrationEventType.BANNER_SHOW, IntegrationEventType.BANNER_CLICK }, _recorder.Sent);
		BannerWindow.HideWindow();
		PlayerLoop.Frames(2);
		// The closed banner view counts as one shown ad.
		Assert.Equal(1, Ads);

		// An image the server lacks: the first load and two retries, then the loading animation stays.
		_recorder.Sent.Clear();
		// Points the due banner at an image the server does not have.
		banners.HasBannerToShow()[0].iconName = "none.png";
		banners.ShowAd(IntegrationEventAdPlace.COMMON);
		PlayerLoop.Frames(10);
		Assert.Equal(new[] { IntegrationEventType.BANNER_SHOW, IntegrationEventType.BANNER_SHOW, IntegrationEventType.BANNER_SHOW }, _recorder.Sent);
		Assert.False(BannerWindow.Get.BannerTexture.gameObject.activeSelf);
		Assert.True(BannerWindow.Get.animation.activeSelf);

		// The next start does not bring the banner back.
		Restart();
		Assert.False(BannerWindow.IsShowWindow);
	}
}
