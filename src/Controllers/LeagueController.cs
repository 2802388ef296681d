using System;
using System.Collections.Generic;

/// <summary>
/// Leagues by the user's cups: cups won and lost in PVP fights, win rewards, bot levels.
/// </summary>
public sealed class LeagueController
{
	private static LeagueController _instance;

	public static LeagueController Get { get { return _instance ?? (_instance = new LeagueController()); } }

	private static List<LeagueData> Leagues
	{
		get
		{
			var leagues = LeagueStorageData.Get.GetValues();
			leagues.Sort((a, b) => a.minCups.CompareTo(b.minCups));
			return leagues;
		}
	}

	public int MaxCups { get { var leagues = Leagues; return leagues[leagues.Count - 1].maxCups; } }

	/// <summary>
	/// The league of the user's cups.
	/// </summary>
	public LeagueData CurrentLeague
	{
		get
		{
			int cups = UserController.Get.CurrentUser.user.cups;
			var leagues = Leagues;
			return leagues.FindLast(l => l.minCups <= cups) ?? leagues[0];
		}
	}

	/// <summary>
	/// A win: a PVP fight gives the league's winCups (up to MaxCups) and its win bonus, a trainer
	/// fight gives no cups and the trainer bonus. The reward is applied; returns the cups won.
	/// </summary>
	public int ProcessWin(bool isTrainer, out BonusResult result)
	{
		var league = CurrentLeague;
		result = BonusController.Get.ProcessBonus(isTrainer ? league.trainerBonusId : league.winBonusId).Apply();
		if (isTrainer)
		{
			return 0;
		}
		int cups = Math.Min(league.winCups, MaxCups - UserController.Get.CurrentUser.user.cups);
		UserController.Get.AddCups(cups);
		return cups;
	}

	/// <summary>
	/// A loss: a PVP fight costs the league's loseCups (not below 0); returns the cups lost.
	/// </summary>
	public int ProcessLose(bool isTrainer)
	{
		if (isTrainer)
		{
			return 0;
		}
		int cups = Math.Min(CurrentLeague.loseCups, UserController.Get.CurrentUser.user.cups);
		UserController.Get.AddCups(-cups);
		return cups;
	}

	/// <summary>
	/// Stats of a bot's creature: its level in the user's league, or its highest below that.
	/// </summary>
	public PixelmonLevelData GetPixelmonLevelData(PixelMonData mon)
	{
		return UserPixelmonController.Get.GetPixelmonLevelAtMost(mon.id, CurrentLeague.level);
	}
}
