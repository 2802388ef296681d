using System.Collections.Generic;

/// <summary>
/// What a rolled bonus gives: artikuls by id and money by type, both with counts.
/// </summary>
public class BonusResult
{
	public Dictionary<int, int> artikuls = new Dictionary<int, int>();
	public Dictionary<MoneyType, int> money = new Dictionary<MoneyType, int>();

	/// <summary>
	/// Gives everything to the user and returns this result.
	/// </summary>
	public BonusResult Apply()
	{
		foreach (var pair in artikuls)
		{
			UserArtikulController.Get.AddUserArtikulByArtikulId(pair.Key, pair.Value);
		}
		foreach (var pair in money)
		{
			UserController.Get.AddMoney(pair.Key, pair.Value);
		}
		return this;
	}

	/// <summary>
	/// Artikuls under their ids, then money under its negated MoneyType value.
	/// </summary>
	public Dictionary<int, int> GetDropList()
	{
		var drop = new Dictionary<int, int>(artikuls);
		foreach (var pair in money)
		{
			drop[-(int)pair.Key] = pair.Value;
		}
		return drop;
	}
}
