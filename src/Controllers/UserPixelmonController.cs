using System.Collections.Generic;
using engine.data;

/// <summary>
/// The user's creatures: level and saved HP of each owned one.
/// </summary>
public sealed class UserPixelmonController
{
	private static UserPixelmonController _instance;

	public static UserPixelmonController Get { get { return _instance ?? (_instance = new UserPixelmonController()); } }

	private UserPixelmon Find(int pixelmonId)
	{
		return UserController.Get.CurrentUser.pixelmons.Find(p => p.id == pixelmonId);
	}

	/// <summary>
	/// Makes a creature owned at level 1 with full HP; an owned one stays as it is.
	/// </summary>
	public void AddPixelmon(int pixelmonId)
	{
		if (Find(pixelmonId) != null)
		{
			return;
		}
		var level = GetPixelmonLevelByLevel(pixelmonId, 1);
		UserController.Get.CurrentUser.pixelmons.Add(new UserPixelmon { id = pixelmonId, level = 1, hp = level != null ? level.hp : 0 });
	}

	/// <summary>
	/// A new list of the owned creatures in the order they were got.
	/// </summary>
	public List<PixelMonData> GetUserPixelMons()
	{
		var list = new List<PixelMonData>();
		foreach (var p in UserController.Get.CurrentUser.pixelmons)
		{
			var data = PixelMonStorageData.Get.GetObjectByKey(p.id);
			if (data != null)
			{
				list.Add(data);
			}
		}
		return list;
	}

	/// <summary>
	/// The level data for a creature's level; null when there is no such level.
	/// </summary>
	public PixelmonLevelData GetPixelmonLevelByLevel(int pixelmonId, int level)
	{
		return PixelmonLevelStorageData.Get.GetObjectByKey(PixelmonLevelStorageData.Key(pixelmonId, level));
	}

	/// <summary>
	/// The level data at level, or at the creature's highest level below it.
	/// </summary>
	public PixelmonLevelData GetPixelmonLevelAtMost(int pixelmonId, int level)
	{
		PixelmonLevelData data;
		while ((data = GetPixelmonLevelByLevel(pixelmonId, level)) == null && level > 1)
		{
			level--;
		}
		return data;
	}

	/// <summary>
	/// The owned creature's level data, level 1 for one not owned.
	/// </summary>
	public PixelmonLevelData GetCurrentLevelPixelmon(int pixelmonId)
	{
		var owned = Find(pixelmonId);
		return GetPixelmonLevelByLevel(pixelmonId, owned != null ? owned.level : 1);
	}

	public int GetSavedPixelmonHP(int pixelmonId)
	{
		var owned = Find(pixelmonId);
		return owned != null ? owned.hp : GetCurrentLevelPixelmon(pixelmonId).hp;
	}

	/// <summary>
	/// Trains the creature to the next level: spends the level's copies and essential, and restores
	/// HP to the new level's. Returns false, changing nothing, when it can't.
	/// </summary>
	public bool UpgradeUserPixelmonByPixelmonID(int pixelmonId)
	{
		var owned = Find(pixelmonId);
		if (owned == null)
		{
			return false;
		}
		var current = GetPixelmonLevelByLevel(pixelmonId, owned.level);
		var next = GetPixelmonLevelByLevel(pixelmonId, owned.level + 1);
		if (next == null || UserArtikulController.Get.GetUserArtikulCount(pixelmonId) < current.monCount
			|| UserController.Get.GetUserMoney(MoneyType.ESSENTIAL) < current.essentialCount)
		{
			return false;
		}
		owned.level = next.level;
		owned.hp = next.hp;
		UserArtikulController.Get.AddUserArtikulByArtikulId(pixelmonId, -current.monCount);
		UserController.Get.AddMoney(MoneyType.ESSENTIAL, -current.essentialCount);
		return true;
	}
}
