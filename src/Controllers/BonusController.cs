/*
 * Builds a BonusResult from a bonus of the data. With picks of 0 or less, each item rolls on its
 * own against its chance out of 100. Otherwise, picks items are drawn one after another, weighted
 * by chance and without repeats. Every item that is drawn adds a random count from min to max to
 * the result's money or artikuls.
 */
using engine.data;

/// <summary>
/// Rolls bonuses of the data into results.
/// </summary>
public sealed class BonusController
{
	private static BonusController _instance;

	public static BonusController Get { get { return _instance ?? (_instance = new BonusController()); } }

	/// <summary>
	/// Rolls bonus bonusId; an unknown id gives an empty result. Nothing is given until Apply.
	/// </summary>
	public BonusResult ProcessBonus(int bonusId)
	{
		var result = new BonusResult();
		var bonus = BonusStorageData.Get.GetObjectByKey(bonusId);
		if (bonus == null)
		{
			return result;
		}
		if (bonus.picks <= 0)
		{
			foreach (var item in bonus.items)
			{
				// Range(0, 100) gives 0 to 99, so a chance of 100 always hits and a chance of 0
				// never does.
				if (UnityEngine.Random.Range(0, 100) < item.chance)
				{
					Add(result, item);
				}
			}
			return result;
		}
		var left = new System.Collections.Generic.List<BonusItemData>(bonus.items);
		for (int i = 0; i < bonus.picks && left.Count > 0; i++)
		{
			int total = 0;
			left.ForEach(item => total += item.chance);
			int roll = UnityEngine.Random.Range(0, total);
			int index = 0;
			// Walks the chances down to the roll. With chances 50, 30, 20 and a roll of 60: 60-50
			// leaves 10, so index moves to 1; 10-30 goes below 0, so item 1 is picked. The last
			// item is taken when the roll gets past all the others.
			while (index < left.Count - 1 && (roll -= left[index].chance) >= 0)
			{
				index++;
			}
			Add(result, left[index]);
			left.RemoveAt(index);
		}
		return result;
	}

	private static void Add(BonusResult result, BonusItemData item)
	{
		// The integer Range excludes its upper bound, hence max + 1: min 2 and max 4 give 2, 3 or
		// 4.
		int count = UnityEngine.Random.Range(item.min, item.max + 1);
		if (item.money != MoneyType.NONE)
		{
			int had;
			result.money.TryGetValue(item.money, out had);
			result.money[item.money] = had + count;
		}
		else
		{
			int had;
			result.artikuls.TryGetValue(item.artikulId, out had);
			result.artikuls[item.artikulId] = had + count;
		}
	}
}
