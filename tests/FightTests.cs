/*
 * Runs the creature-fight screens end to end inside the running game and checks the current user's
 * cups, stats and deck after each step. Fight opens FightWindow and waits for it to build its
 * cells. Fought then starts one fight, waits out the animation and returns the result window, so
 * the fight window is already closed when the next call opens a new one. Later tests drive the
 * fight calculator and its log files, chests spawned on the fight map through BonusMapController,
 * and the kill-cam buttons.
 */
using System.IO;
using System.Linq;
using engine.controllers;
using engine.unity;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class FightTests : GameTest
{
	/// <summary>
	/// Read again on every access, so it follows whatever user UserController currently holds.
	/// </summary>
	static UserData U => UserController.Get.CurrentUser;

	/// <summary>
	/// Only active cells count, in array order, so a team with no shown creatures gives an empty
	/// array.
	/// </summary>
	static string[] T(FightCell[] cells) => cells.Where(c => c.gameObject.activeSelf).Select(c => c.pixelMonName.text).ToArray();

	/// <summary>
	/// When a nick is given, the first test shows it after the label prefix and 120 as the enemy
	/// cups; the third test passes a null nick and gets a generated nick and cups near the user's
	/// own.
	/// </summary>
	static FightWindow Fight(string nick = "Rival", TrainerPoint trainer = null)
	{
		FightWindow.Show(new FightWindowParams(null, trainer, nick, 120));
		// Two frames let the window fill its cells before callers read them.
		PlayerLoop.Frames(2);
		return FightWindow.Get;
	}

	static FightResultWindow Fought(FightWindow w)
	{
		w.OnOneFight();
		Assert.True(w.fightAnim.isPlaying);
		// 1.1 seconds of game time covers the fight animation, after which the fight window has
		// swapped to the result window.
		PlayerLoop.Seconds(1.1f);
		Assert.True(FightResultWindow.IsShowWindow && !FightWindow.IsShowWindow);
		return FightResultWindow.Get;
	}

	[Fact]
	public void FightShowsBothTeamsWinsSurelyAndShowsTheRewards()
	{
		var w = Fight();
		Assert.Equal(new[] { "Flamy", "Aqua", "Leafy" }, T(w.team1cells));
		// Labels of the first creature in order: hp, damage, level, combat power.
		Assert.Equal(new[] { "100", "20", "1", "120" }, new[] { w.team1cells[0].hp, w.team1cells[0].damage, w.team1cells[0].level, w.team1cells[0].combatPower }.Select(l => l.text));
		Assert.All(w.team2cells.Where(c => c.gameObject.activeSelf), c => Assert.Equal(c.PixelMonData.HP.ToString(), c.hp.text));
		Assert.Equal(new[] { "Rival: Rival", "120" }, new[] { w.NameEnemyLabel.text, w.EnemyCupsLabel.text });
		w.OnInfoClick();
		Assert.Equal("Elements", MessageWindow.Get.title.text);
		MessageWindow.Get.OnOkClick();
		w.OnDeckClick();
		Assert.True(UIDeck.IsShowWindow);
		UIDeck.Get.Hide();
		// SendMessage mimics a tap; the second cell opens the info window for creature id 2.
		w.team1cells[1].SendMessage("OnClick");
		Assert.Equal(2, PokemonInfoWindow.Get.ShowParams is PokemonInfoWindowParams p ? p.id : 0);
		PokemonInfoWindow.Get.Hide();

		var r = Fought(w);
		// One win from a fresh user: 0 cups become 30, with one win and one trainer fight counted;
		// the deck keeps 1,2,3.
		Assert.Equal((30, 1, 1, "1,2,3"), (U.user.cups, U.stats.fightsWin, U.stats.trainersFight, string.Join(",", U.deck)));
		Assert.True(r.winContainer.gameObject.activeSelf);
		// The third reward label equals the essential balance less 50, so it is the amount added
		// on top of a starting 50.
		Assert.Equal(new[] { "+30", "+10", "+" + (UserController.Get.GetUserMoney(MoneyType.ESSENTIAL) - 50) },
			r.rewardGrid.GetComponentsInChildren<UILabel>().Where(l => l.gameObject.activeInHierarchy).Select(l => l.text));
	}

	[Fact]
	public void WeakTeamWinsSurelyThenLosesExitCountsALossNoLivingCreatureOffersTheChoice()
	{
		U.user.cups = 100;
		// Every creature at 1 hp still wins this first fight: 100 cups become 130.
		U.pixelmons.ForEach(p => p.hp = 1);
		Fought(Fight()).Hide();
		Assert.Equal(130, U.user.cups);
		U.user.cups = 100;
		// With trainersFight at 3, the same weak team loses: 100 cups drop to 80, the loss label
		// shows 20, fightsWin stays 1 and trainersFight becomes 4.
		U.stats.trainersFight = 3;
		var r = Fought(Fight());
		Assert.False(r.winContainer.gameObject.activeSelf);
		Assert.True(r.losenContainer.gameObject.activeSelf);
		Assert.Equal(("20", 80, 1, 4), (r.cupsLoseCount.text, U.user.cups, U.stats.fightsWin, U.stats.trainersFight));
		r.Hide();

		// Leaving through the confirm dialog counts as a loss too: 80 cups drop to 60.
		Fight().OnExitClick();
		Assert.Equal("Exit", MessageWindow.Get.okBtnLabel.text);
		MessageWindow.Get.OnOkClick();
		Assert.False(FightWindow.IsShowWindow || MessageWindow.IsShowWindow);
		Assert.Equal(60, U.user.cups);

		// With no living creature no cell is shown, and starting a fight shows a message whose OK
		// opens the creature picker without counting a fight.
		U.pixelmons.ForEach(p => p.hp = 0);
		var w = Fight();
		Assert.Empty(T(w.team1cells));
		w.OnOneFight();
		Assert.Equal("No creatures", MessageWindow.Get.title.text);
		MessageWindow.Get.OnOkClick();
		Assert.NotNull(Find<ChoosePixelmonWindow>());
		Assert.Equal(4, U.stats.trainersFight);
	}

	[Fact]
	public void TeamOfDeckAndLivingCreaturesChoosesSwapsAndFakesTheEnemy()
	{
		U.user.cups = 500;
		// The deck holds only creature 3 and the first creature is dead, so the team is Leafy from
		// the deck, then the living Aqua; Flamy is left out.
		U.deck = new() { 3 };
		U.pixelmons[0].hp = 0;
		var w = Fight(null);
		Assert.Equal(new[] { "Leafy", "Aqua" }, T(w.team1cells));
		// Substring(7) drops the seven-character prefix seen in the first test, leaving the
		// generated nick.
		var nick = w.NameEnemyLabel.text.Substring(7);
		Assert.Contains(nick, File.ReadAllLines(Application.dataPath + "/Resources/NicksResource.txt"));
		Assert.True(nick.Length <= 12 && System.Math.Abs(int.Parse(w.EnemyCupsLabel.text) - 500) <= 100);

		// Choosing on the second cell opens the deck list; picking item "000" puts Flamy there
		// with 100 hp shown and the deck becomes 3,1.
		w.team1cells[1].ChoosePixelMon();
		Assert.Null(Find<DeckItem>("001"));
		Find<DeckItem>("000").OnClick();
		Assert.Equal(new[] { "Leafy", "Flamy" }, T(w.team1cells));
		Assert.Equal("100", w.team1cells[1].hp.text);
		Assert.Equal(new[] { 3, 1 }, U.deck);

		var cells = w.team1cells;
		// Screen points of each cell, so drags can start and end on them.
		var at = cells.Select(c => UICamera.mainCamera.WorldToScreenPoint(c.transform.position)).ToArray();
		// Presses at from, holds for hold seconds, moves to to over six frames, releases and waits
		// 0.6 seconds.
		void Touch(Vector3 from, Vector3 to, float hold)
		{
			Input.SimulateMouse(from, true);
			PlayerLoop.Seconds(hold);
			for (int i = 1; i <= 6; i++)
			{
				Input.SimulateMouse(Vector3.Lerp(from, to, i / 6f), true);
				PlayerLoop.Frame();
			}
			Input.SimulateMouse(to, false);
			PlayerLoop.Seconds(0.6f);
		}
		// A short-hold drag alone leaves the order unchanged.
		Touch(at[0], at[1], 0.1f);
		Assert.Equal(new[] { 3, 1 }, U.deck);
		// After a 0.6-second hold in place, the next short drag swaps the first two creatures: the
		// deck becomes 1,3 and the cells sit at x 0 and -135.
		Touch(at[0], at[0], 0.6f);
		Touch(at[0], at[1], 0.1f);
		Assert.Equal(new[] { 1, 3 }, U.deck);
		Assert.Equal((new Vector3(0, 0), new Vector3(-135, 0)), (cells[0].transform.localPosition, cells[1].transform.localPosition));
		w.OnOneFight();
		Assert.Equal(new[] { 1, 3 }, U.deck);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void AbilityAndCritFireByTheirChance()
	{
		// Only creature 3 is left for the user; the counters start at 3, where the earlier weak
		// team lost.
		U.pixelmons.RemoveAll(p => p.id != 3);
		U.stats.trainersFight = U.stats.fightsWin = 3;
		// Level-1 data of creature 4 gets damage 1 and ability damage 1000, and element 1's first
		// crit entry a very large value, so any ability or crit from the trainer's three
		// creature-4 copies decides the fight.
		var v = UserPixelmonController.Get.GetPixelmonLevelByLevel(4, 1);
		var crit = ArtikulController.Get.GetElementData(1).critElementList[0];
		v.damage = 1;
		v.abilityDamage = 1000;
		crit.critValue = 100000;
		var trainer = new GameObject("T").AddComponent<TrainerPoint>();
		trainer.TrainerMons.AddRange(Enumerable.Repeat(ArtikulController.Get.GetPixelMonDataByArtikulId(4), 3));
		// Sets both chances, runs six fights and returns how many the user won; the stats change
		// as soon as OnOneFight returns, before any result window.
		int Wins(int ability, int critChance)
		{
			(v.abilityProbability, crit.critChance) = (ability, critChance);
			int before = U.stats.fightsWin;
			for (int i = 0; i < 6; i++)
			{
				Fight("T", trainer).OnOneFight();
				FightWindow.Get.Hide();
			}
			return U.stats.fightsWin - before;
		}
		// With both chances at 0 the user wins all six; at 100 percent ability or crit the user
		// wins none.
		Assert.Equal((6, 0, 0), (Wins(0, 0), Wins(100, 0), Wins(0, 100)));
	}

	/// <summary>
	/// Order is team 1's three cells, then team 2's, so index 4 is team 2's second cell.
	/// </summary>
	static CalculatorCell[] Cells(FightCalculatorWindow w) => new[] { w.team1cell1, w.team1cell2, w.team1cell3, w.team2cell1, w.team2cell2, w.team2cell3 };

	static string[] Logs() => Directory.GetFiles(Application.dataPath, "log_*.txt");

	[Fact]
	public void CalculatorFightsOnceAndHundredTimesAndWritesTheLog()
	{
		// Old logs are removed so the later count sees only this run's file.
		foreach (var f in Logs()) File.Delete(f);
		FightCalculatorWindow.Show(new FightCalculatorWindowParams());
		PlayerLoop.Frame();
		var w = FightCalculatorWindow.Get;
		var cells = Cells(w);
		Assert.All(cells, c => Assert.Equal(("", "", "1"), (c.nameMon.text, c.HP.text, c.level.value)));
		cells[0].OnCellClick();
		Assert.Equal(new[] { "Flamy", "FIRE", "100", "20" }, new[] { cells[0].nameMon, cells[0].element, cells[0].HP, cells[0].damage }.Select(l => l.text));
		// With one cell filled the fight is refused and no log is written.
		w.OnOneFight();
		Assert.Equal("Not enough creatures", MessageWindow.Get.title.text);
		Assert.Empty(Logs());
		MessageWindow.Get.Hide();

		foreach (var c in cells.Skip(1)) c.OnCellClick();
		// A second click on cell 4 changes its creature to Aqua.
		cells[4].OnCellClick();
		Assert.Equal("Aqua", cells[4].nameMon.text);
		foreach (var (fight, sum) in new (System.Action, int)[] { (w.OnOneFight, 1), (w.OnHundredFight, 100) })
		{
			fight();
			// Splitting on spaces and colons puts "TEAM 1 wins" in the first three tokens and the
			// two win counts in tokens 3 and 7; their sum equals the number of fights, 1 then 100.
			var wins = MessageWindow.Get.text.text.Split(' ', ':');
			Assert.Equal(("TEAM 1 wins", sum), (wins[0] + " " + wins[1] + " " + wins[2], int.Parse(wins[3]) + int.Parse(wins[7])));
			MessageWindow.Get.Hide();
		}
		// Both runs write into one log file.
		Assert.Single(Logs());
		Assert.Contains("------------ RESULT ------------", File.ReadAllLines(Logs()[0]));
	}

	[Fact]
	public void CalculatorCritsByChanceAndBoundsAFightThatNeverEnds()
	{
		FightCalculatorWindow.Show(new FightCalculatorWindowParams());
		PlayerLoop.Frame();
		var w = FightCalculatorWindow.Get;
		foreach (var c in Cells(w)) c.OnCellClick();
		var crit = ArtikulController.Get.GetElementData(1).critElementList[0];
		// Element 1's first crit entry is set to FIRE, the element the calculator shows for Flamy.
		crit.critElemetType = ElementType.FIRE;
		foreach (var chance in new[] { 0, 100 })
		{
			foreach (var f in Logs()) File.Delete(f);
			crit.critChance = chance;
			w.OnHundredFight();
			var hits = File.ReadAllLines(Logs()[0]).Where(l => l.StartsWith("attack")).ToArray();
			// At 0 percent every attack line ends "crit: 0"; at 100 percent every one ends "crit:
			// 10".
			Assert.All(hits, l => Assert.EndsWith(chance == 0 ? "crit: 0" : "crit: 10", l));
		}
		// With zero damage the fight cannot end by itself, and OnOneFight ends it by throwing
		// ArgumentOutOfRangeException.
		UserPixelmonController.Get.GetPixelmonLevelByLevel(1, 1).damage = 0;
		Assert.Throws<System.ArgumentOutOfRangeException>(w.OnOneFight);
	}

	static GameObject Point(string name, string group, Vector3 pos)
	{
		// Tagged "SpawnBonusMap" and given a BonusMapPoint with the group id.
		var go = new GameObject(name) { tag = "SpawnBonusMap" };
		go.AddComponent<BonusMapPoint>().groupId = group;
		go.transform.position = pos;
		return go;
	}

	/// <summary>
	/// The fight map's chest groups; its BonusMapController, a scene object there, then starts.
	/// </summary>
	static void Map(int count, params int[] spawns)
	{
		// One spawn entry with prefab "P", a 2-second delay and the given chest ids.
		var spawn = new ChestSpawnPointData { prefab_name = "P", delay = 2 };
		spawn.chest_spawn_ids.AddRange(spawns);
		// Equal minimum and maximum make the group spawn exactly count chests.
		var group = new GroupChestSpawnPoint { group_tag = "g", min_chest_count = count, max_chest_count = count };
		group.list_spawn_point.Add(spawn);
		FightController.Get.ProcessModeFight.Mapdata = new MapData { groupsChestSpawnPoint = { group } };
		// Reading the singleton creates the controller, which spawns the chests at once.
		_ = MonoSingleton<BonusMapController>.Get;
	}

	[Fact]
	public void ChestShowsBreaksOnceAndThrowsPickupsThatAreTakenOrExpire()
	{
		Point("P", "g", new Vector3(50, 0, 50));
		Point("Q", "g", Vector3.zero);
		Map(1, 1);
		var chest = Object.FindObjectsOfType<ChestConfigurator>().Single();
		// The single chest sits at the first point, (50,0,50), and stays hidden until its 2-second
		// delay passes.
		Assert.Equal(new Vector3(50, 0, 50), chest.transform.position);
		Assert.False(chest.chest.activeSelf);
		PlayerLoop.Seconds(2.1f);
		Assert.True(chest.chest.activeSelf);

		int Count(int a) => UserArtikulController.Get.GetUserArtikulCount(a);
		int boosts = Count(23);
		// Two hits and then the death RPC break the chest; artikul 23 rises by exactly one.
		chest.ApplyDamage();
		chest.ApplyDamage();
		chest.photonView.RPC("ImDeathRPC", PhotonTargets.MasterClient);
		Assert.Equal(boosts + 1, Count(23));
		var had = new[] { 20, 23 }.ToDictionary(a => a, Count);
		var pickups = Object.FindObjectsOfType<BonusConfigurator>();
		Assert.Equal(2, pickups.Length);
		Rigidbody Rb(int i) => pickups[i].GetComponent<Rigidbody>();
		(bool, bool, float, float) State(int i) => (Rb(i).useGravity, pickups[i].box.enabled, Rb(i).velocity.y, System.MathF.Round(pickups[i].transform.position.y, 3));
		// State gives gravity, pickup box, vertical speed and height. A quarter second later the
		// chest is gone and both pickups rise at 5 with gravity and box off, at height 1.35.
		PlayerLoop.Seconds(0.25f);
		Assert.True(chest == null);
		Assert.All(new[] { 0, 1 }, i => Assert.Equal((false, false, 5f, 1.35f), State(i)));
		// 0.1 seconds on gravity and box are on and the upward speed has dropped below 5.
		PlayerLoop.Seconds(0.1f);
		Assert.All(new[] { 0, 1 }, i => Assert.True(State(i) is (true, true, < 5f, _)));
		PlayerLoop.Seconds(0.3f);
		Assert.All(new[] { 0, 1 }, i => Assert.True(Rb(i).velocity.x == 0 && Rb(i).velocity.z == 0 && Rb(i).velocity.y is < 0 and > -1));

		// Pickups 0.9 apart leave each other alone.
		pickups[1].transform.position = pickups[0].transform.position + Vector3.right * 0.9f;
		PlayerLoop.Frames(2);
		Assert.True(pickups[0] != null && pickups[1] != null);
		pickups[1].transform.position += Vector3.right * 5;
		// Putting the player on the first pickup takes it, while the second, 5 further away,
		// stays.
		MonoSingleton<MapUnitsController>.Get.MyPlayer.transform.position = pickups[0].transform.position;
		PlayerLoop.Frames(2);
		Assert.True(pickups[0] == null && pickups[1] != null);
		// The taken pickup's id is 20 for a "BonusCube" name, else 23; 43 minus it gives the other
		// id, since the two ids sum to 43.
		int taken = pickups[0].name.StartsWith("BonusCube") ? 20 : 23, other = 43 - taken;
		Assert.Equal((had[taken] + 1, had[other], taken), (Count(taken), Count(other), U.settings.slotArtikulId));
		// Left alone, the second pickup disappears within 20 seconds without adding to the user's
		// count.
		PlayerLoop.Seconds(20);
		Assert.True(pickups[1] == null);
		Assert.Equal(had[other], Count(other));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void ChestsArePickedByWeightAtDistinctPoints()
	{
		// Forty points ten apart on x, so distinct x values mean distinct points.
		for (int i = 0; i < 40; i++) Point("P", "g", new Vector3(i * 10, 0, 0));
		Map(30, 1, 2);
		var chests = Object.FindObjectsOfType<ChestConfigurator>();
		Assert.Equal(30, chests.Select(c => c.transform.position.x).Distinct().Count());
		// Spawn ids 1 and 2 are weighted; of 30 chests between 3 and 12 are small ones.
		Assert.InRange(chests.Count(c => c.name.StartsWith("ChestSmall")), 3, 12);
	}

	[Fact]
	public void KillCamLeavesOrRestartsTheBattle()
	{
		bool inFight = false;
		// The flag proves the IN_FIGHT event fired when the kill cam showed.
		WindowController.Get.Subscribe(() => inFight = true, WindowController.GameEvent.IN_FIGHT);
		foreach (var lobby in new[] { true, false })
		{
			KillCamScreen.Get.Show();
			PlayerLoop.Frames(3);
			Assert.Equal(AppStateController.States.IN_KILL_CAM, AppStateController.Get.State);
			Assert.True(inFight);
			if (lobby) Find<UIKillCam>().OnLobbyBtn(); else Find<UIKillCam>().OnGoToFightBtn();
			Assert.Equal("REWARD FOR RACE NOT IMPLEMENTS!!!", MessageWindow.Get.text.text);
			MessageWindow.Get.OnOkClick();
			PlayerLoop.Frames(2);
			Assert.True(MapScreen.Get.IsActive);
			Assert.Null(Find<UIKillCam>());
			// Both buttons return to the map after the message; only "go to fight" also opens the
			// enemy search.
			Assert.Equal(!lobby, SearchEnemyWindow.IsShowWindow);
		}
	}
}
