/*
 * xUnit tests on top of GameTest that drive the creature screens through their click handlers and
 * PlayerLoop frame or second steps: catching from the map, the catch result, info and training,
 * evolution, gold-bar mining and its drops, and the mining camera. Each test reads label texts,
 * the user's essential money and item counts, and PlayerLoop.Exceptions afterwards. Dispose closes
 * mining after every test through its "to map" button, so the next test starts on the map.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using engine.unity;
using UI.Windows.PokemonEvolution;
using UnityEngine;
using Xunit;

public class CreatureTests : GameTest
{
	/// <summary>
	/// Label text that must be absent after the first catch and present after the second; Labels()
	/// is searched for it.
	/// </summary>
	const string CanTrain = "A creature can be trained!";

	/// <summary>
	/// Gathers the texts in argument order, so one Assert.Equal can check a whole row of labels
	/// against one array.
	/// </summary>
	static string[] T(params UILabel[] labels) => labels.Select(l => l.text).ToArray();

	/// <summary>
	/// Read again on each access, so a value saved before an action can be compared with the value
	/// after it.
	/// </summary>
	static int Essential => UserController.Get.GetUserMoney(MoneyType.ESSENTIAL);

	/// <summary>Mining opened by a tap on the gold bar placed on the map, with its game or the one given.</summary>
	static UIGoldBar Mining(MiniGameData game = null)
	{
		// game ?? p.miniGame keeps the point's own mini-game when the caller passes none.
		TapPoint<GoldBarPoint>(p => p.miniGame = game ?? p.miniGame);
		return UIGoldBar.Get;
	}

	/// <summary>Leaves mining by its "to map" button, which brings the map's points back for the next test.</summary>
	public override void Dispose()
	{
		// xUnit calls Dispose after each test, and GoldBar is only open in the mining tests, so
		// the other tests skip this step.
		if (UIGoldBar.Get != null) UIGoldBar.Get.OnToMapBtn();
	}

	[Fact]
	public void ACreatureTappedOnTheMapIsCaughtWithTheEssentialOfTheData()
	{
		int essential = Essential, count = 0;
		// The callback saves the owned count of the point's creature before the tap, so the catch
		// can be checked as exactly one more copy.
		var mon = TapPoint<PixelMonPoint>(p => count = UserArtikulController.Get.GetUserArtikulCount(p.pixelMonData.id));
		Assert.Equal("+5", CatchResultWindow.Get.essentialCount.text);
		Assert.Equal(essential + 5, Essential);
		Assert.Equal(count + 1, UserArtikulController.Get.GetUserArtikulCount(mon.pixelMonData.id));
		// After the catch, the tapped map point no longer counts as a live object.
		Assert.True(mon == null);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void CatchResultShowsTheCreatureAndTellsWhenItCanTrain()
	{
		// One copy of creature 2 and one catch are not enough for the train message; the second
		// AddPokemonCaught below makes it show after closing.
		UserArtikulController.Get.AddUserArtikulByArtikulId(2, 1);
		UserController.Get.AddPokemonCaught();
		CatchResultWindow.Show(new CatchResultWindowParameters { PokemonId = 2, essentialCount = 5 });
		var w = CatchResultWindow.Get;
		// Expected order follows the T arguments: name, essential gained, health, damage, rarity.
		Assert.Equal(new[] { "Aqua", "+5", "120", "18", "Rare" }, T(w.PokemonName, w.essentialCount, w.Health, w.Damage, w.rarity));
		Assert.Equal(DeckItem.RarityRare, w.rarity.color);
		w.OnEssentialClick();
		Assert.Equal("Essential", MessageWindow.Get.title.text);
		MessageWindow.Get.OnOkClick();
		w.OnCompleteClick();
		Assert.False(CatchResultWindow.IsShowWindow);
		Assert.True(MapScreen.Get.IsActive);
		Assert.DoesNotContain(CanTrain, Labels());

		UserController.Get.AddPokemonCaught();
		CatchResultWindow.Show(new CatchResultWindowParameters { PokemonId = 2, essentialCount = 5 });
		CatchResultWindow.Get.OnCompleteClick();
		Assert.Contains(CanTrain, Labels());
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void InfoShowsTheStatsTrainsAndLeadsToTheEssentialShop()
	{
		PokemonInfoWindow.Show(new PokemonInfoWindowParams { id = 1, canUpgrade = true });
		var w = PokemonInfoWindow.Get;
		// Creature 1 starts with 2 of 2 copies at level 1 and 50 essential against a cost of 20;
		// the values after training follow from these: 100+30=130 health, 20+6=26 damage, 50−20=30
		// essential.
		Assert.Equal(new[] { "Flamy", "x2/2", "1", "100", "20", "35", "120", "+30", "+6", "+10", "+40", "50", "20" },
			T(w.title, w.count, w.rarityLvl, w.health, w.damage, w.ability, w.combatPowerValue, w.healthAdd, w.damageAdd, w.abilityAdd, w.combatPowerAddValue, w.userEssential, w.needEssential));

		// With enough copies and essential, training runs at once and no need-resource window
		// opens; the copies drop to 0 and the next level needs 4.
		w.OnTrainingClick();
		Assert.Null(Find<NeedResourceWindow>());
		Assert.Equal(new[] { "x0/4", "2", "130", "26", "30", "60", "+40" }, T(w.count, w.rarityLvl, w.health, w.damage, w.userEssential, w.needEssential, w.healthAdd));
		Assert.Equal(30, Essential);
		Assert.Equal(0, UserArtikulController.Get.GetUserArtikulCount(1));

		w.OnEssentialClick();
		MessageWindow.Get.OnOkClick();
		// Two frames pass between the OK on the message and the shop showing.
		PlayerLoop.Frames(2);
		Assert.True(ShopWindow.IsShowWindow);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	/// <summary>Trains and returns what the need-resource window asks for: "copies/essential", blank where not asked.</summary>
	static string Need(PokemonInfoWindow w)
	{
		w.OnTrainingClick();
		var n = Find<NeedResourceWindow>();
		// A part is blank when its container is hidden, so "/10" means only essential is short and
		// "x1/" means only copies are.
		string need = (n.monsContainer.activeSelf ? n.monAmount.text : "") + "/" + (n.essentialsContainer.activeSelf ? n.essentialAmount.text : "");
		n.OnOkClick();
		PlayerLoop.Frame();
		return need;
	}

	[Fact]
	public void TrainingWithTooFewCopiesOrEssentialAsksForWhatIsMissing()
	{
		PokemonInfoWindow.Show(new PokemonInfoWindowParams { id = 1, canUpgrade = true });
		var w = PokemonInfoWindow.Get;
		// Essential drops from 50 to 10 against the cost of 20, so only the shortfall of 10 is
		// asked for; copies are still 2 of 2.
		UserController.Get.AddMoney(MoneyType.ESSENTIAL, -40);
		Assert.Equal("/10", Need(w));
		UserArtikulController.Get.AddUserArtikulByArtikulId(1, -1);
		// One copy fewer makes copies short too, with essential still at 10.
		Assert.Equal("x1/10", Need(w));
		UserController.Get.AddMoney(MoneyType.ESSENTIAL, 10);
		// Essential back at 20 covers the cost; only the copy is asked for, and since training
		// never ran, the level stays 1 and essential stays 20.
		Assert.Equal("x1/", Need(w));
		Assert.Equal("1", w.rarityLvl.text);
		Assert.Equal(20, Essential);
	}

	[Fact]
	public void EvolutionShowsBothCreaturesTheirStatsAndTheCosts()
	{
		// Candy starts at 7; adding 1 later checks that the open window updates its label to 8.
		UserController.Get.AddMoney(MoneyType.CANDY, 7);
		PokemonEvolutionWindow.Show(new PokemonEvolutionWindowParams { fromPokemonId = 1, toPokemonId = 4, candyCost = 3, essentialCost = 40 });
		var w = PokemonEvolutionWindow.Get;
		Assert.Equal(new[] { "Flamy", "Common", "1", "x2", "Volty", "Epic", "1", "100", "150", "20", "28", "35", "50", "3", "40", "50", "7" },
			T(w.pokemonFromTitleLabel, w.pokemonFromRarityTitleLabel, w.pokemonFromRarityLevelLabel, w.pokemonFromCountLabel,
				w.pokemonTitleLabel, w.pokemonRarityTitleLabel, w.pokemonRarityLevelLabel,
				w.pokemonHealthParamCurrValueLabel, w.pokemonHealthParamEvolValueLabel, w.pokemonDamageParamCurrValueLabel, w.pokemonDamageParamEvolValueLabel,
				w.pokemonAbilityParamCurrValueLabel, w.pokemonAbilityParamEvolValueLabel, w.evolButtonCandyLabel, w.evolButtonEssentialLabel, w.essentialLabel, w.candyLabel));
		Assert.Equal(DeckItem.RarityEpic, w.pokemonRarityTitleLabel.color);
		UserController.Get.AddMoney(MoneyType.CANDY, 1);
		Assert.Equal("8", w.candyLabel.text);
		w.OnCloseClick();
		Assert.False(PokemonEvolutionWindow.IsShowWindow);
	}

	[Fact]
	public void MiningAGoldBarFromTheMapStrikesEveryCubeShowsTheWinAndGoesBackToTheMap()
	{
		// Uses the gold bar point's own mini-game, which starts with 3 picks.
		var bar = Mining();
		Assert.True(MiningScreen.Get.IsActive);
		Assert.Equal("3", bar.pickText.text);
		Assert.False(bar.ButtonNoPick.activeSelf);
		int essential = Essential;
		// Taps at most 15 times, one simulated second apart, and stops once the result window
		// appears.
		for (int i = 0; i < 15 && !GoldBarResultWindow.IsShowWindow; i++)
		{
			bar.OnPickClick();
			PlayerLoop.Seconds(1f);
		}
		var w = GoldBarResultWindow.Get;
		Assert.Equal("+1", w.results[0].count.text);
		Assert.Equal("+9", w.results2[0].count.text);
		Assert.Equal(essential + 9, Essential);
		Assert.Equal(1 + 3 - 1, UserPickController.Get.GetCommonPickCount);
		w.OnCompleteClick();
		Assert.False(GoldBarResultWindow.IsShowWindow);
		Assert.True(MapScreen.Get.IsActive && UIMap.Get.gameObject.activeInHierarchy);
		// The mined gold bar point is gone after returning, and an enemy search still reaches the
		// fight within 8 seconds.
		Assert.Null(Find<GoldBarPoint>());
		SearchEnemyWindow.Show();
		PlayerLoop.Seconds(8f);
		Assert.True(FightWindow.IsShowWindow);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void MiningWithoutPicksOffersTheShop()
	{
		// Taking 3 of item 21 leaves the pick count at 0, which shows the no-pick button.
		UserArtikulController.Get.AddUserArtikulByArtikulId(21, -3);
		var bar = Mining();
		Assert.True(bar.ButtonNoPick.activeSelf && bar.noPickText.activeSelf);
		Assert.Equal("0", bar.pickText.text);
		bar.OnPickClick();
		Assert.Contains("No picks left", Labels());
		bar.OnNoPickBtnClick();
		PlayerLoop.Frames(3);
		Assert.True(ShopWindow.IsShowWindow);
		// The bar's container stays hidden while the shop is open and comes back when the shop
		// closes.
		Assert.False(bar.Container.gameObject.activeSelf);
		ShopWindow.HideWindow();
		Assert.True(bar.Container.gameObject.activeSelf);
	}

	[Fact]
	public void DropsFlyToSideSlotsAndResultsCentreOneTwoOrThreeItems()
	{
		// Durability 1 means each pick breaks a bar at once, so one pick is enough to produce
		// drops.
		var bars = Enumerable.Range(1, 3).Select(n => new GoldBarData { num = n, durabilityMin = 1, durabilityMax = 1, bonusId = 5 }).ToList();
		var bar = Mining(new MiniGameData { id = 9, prefab = "GoldCubes", bars = bars });
		bar.OnPickClick();
		PlayerLoop.Seconds(0.6f);
		var drops = bar.dropContainer.GetComponentsInChildren<GoldBarDropAnimation>().Where(d => d.gameObject.activeSelf).ToArray();
		// Two drops are active after 0.6 seconds; their x positions differ by 300, compared to 2
		// decimal places.
		Assert.Equal(new[] { "+3", "+10" }, drops.Select(d => d.count.text));
		Assert.Equal(300f, drops[0].transform.localPosition.x - drops[1].transform.localPosition.x, 2);

		// Expected x positions of the active result slots for 1, 2 and 3 items, symmetric around
		// 0.
		var layouts = new[] { new[] { 0f }, new[] { -200f, 200f }, new[] { -360f, 0f, 360f } };
		for (int n = 1; n <= 3; n++)
		{
			var result = new BonusResult();
			var drop = new Dictionary<int, int>();
			for (int k = 0; k < n; k++)
			{
				// Item 20+k gets count k+1, so with n items the last results2 label reads "+n".
				result.artikuls[20 + k] = k + 1;
				drop[20 + k] = k + 1;
			}
			GoldBarResultWindow.Show(new GoldBarResultWindowParameters(result, drop));
			var w = GoldBarResultWindow.Get;
			Assert.Equal(layouts[n - 1], w.results.Take(3).Where(r => r.gameObject.activeSelf).Select(r => r.transform.localPosition.x));
			Assert.Equal(n, w.results2.Count(r => r.gameObject.activeSelf));
			Assert.Equal("+" + n, w.results2[n - 1].count.text);
			w.OnCompleteClick();
		}
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void ArIsBlockedOrFailsBackToCameraOffAndTakesAPhoto()
	{
		// With AR blocked the camera-on button stays hidden; after unblocking, StartCamera shows
		// it.
		AppController.Get.IsBlockAR = true;
		var bar = Mining();
		Assert.False(bar.ButtonCameraOn.activeSelf);
		AppController.Get.IsBlockAR = false;
		bar.StartCamera();
		Assert.True(bar.ButtonCameraOn.activeSelf);

		// Turning the camera on ends with both camera buttons hidden, the background shown and
		// activeAR off.
		bar.OnCameraOnBtnClick();
		Assert.False(bar.ButtonCameraOn.activeSelf || bar.ButtonCameraOff.activeSelf);
		Assert.True(bar.bkg.activeSelf);
		Assert.False(UserController.Get.CurrentUser.settings.activeAR);

		// hadStorage records whether /storage existed before the test, so the cleanup removes it
		// only when the test created it.
		string shot = "/storage/emulated/0/DCIM/PixelmonGo/Pixelmon_screenshot_0.png";
		bool hadStorage = Directory.Exists("/storage");
		if (File.Exists(shot)) File.Delete(shot);
		bar.OnCameraPhotoBtnClick();
		Assert.False(bar.ButtonBack.activeSelf);
		bar.OnCameraScreenShotBtnClick();
		Assert.False(bar.ButtonCameraScreenShot.activeSelf);
		Until(() => bar.ButtonCameraScreenShot.activeSelf);
		Assert.True(File.Exists(shot));
		// The shot must be at the device path and not under persistentDataPath.
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, Path.GetFileName(shot))));
		Assert.Equal(1, UserController.Get.ScreenShotNum);
		// A capture that fails (a folder in the way of its file) still brings the button back.
		Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Pixelmon_screenshot_1.png"));
		bar.OnCameraScreenShotBtnClick();
		Until(() => bar.ButtonCameraScreenShot.activeSelf);
		// The failing capture must not leave an exception in the player loop.
		Assert.Empty(PlayerLoop.Exceptions);
		File.Delete(shot);
		// The screenshot folder is also left in place when /storage existed before the test.
		if (!hadStorage) Directory.Delete("/storage", true);
	}
}
