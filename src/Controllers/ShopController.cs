using System.Collections.Generic;
using engine.data;

/// <summary>
/// The shop: blocks and items from the data; items are bought with gems (MoneyType.Silver).
/// </summary>
public sealed class ShopController
{
	private static ShopController _instance;

	public static ShopController Get { get { return _instance ?? (_instance = new ShopController()); } }

	/// <summary>
	/// A new list of the items of block number blockNumber.
	/// </summary>
	public List<ShopData> GetShopItems(int blockNumber)
	{
		return ShopStorageData.Get.GetValues().FindAll(item => item.block == blockNumber);
	}

	public ShopBlockData GetBlockByNumber(int blockNumber)
	{
		return ShopBlockStorageData.Get.GetObjectByKey(blockNumber);
	}

	/// <summary>
	/// The number of the block of that type; 0 when the shop has none.
	/// </summary>
	public int GetBlockNumber(ShopItemsBlockType type)
	{
		var block = ShopBlockStorageData.Get.GetValues().Find(b => b.type == type);
		return block != null ? block.number : 0;
	}

	/// <summary>
	/// Spends the item's cost in gems and gives its count; with too few gems nothing changes.
	/// </summary>
	public bool Buy(ShopData item)
	{
		if (UserController.Get.GetUserMoney(MoneyType.Silver) < item.cost)
		{
			return false;
		}
		UserController.Get.AddMoney(MoneyType.Silver, -item.cost);
		if (item.moneyType != MoneyType.NONE)
		{
			UserController.Get.AddMoney(item.moneyType, item.count);
		}
		else
		{
			UserArtikulController.Get.AddUserArtikulByArtikulId(item.artikulId, item.count);
		}
		return true;
	}
}

/// <summary>
/// Counts for the new-items mark on the shop button: the shop version the user has seen.
/// </summary>
public sealed class UserBtnNotifController
{
	private static UserBtnNotifController _instance;

	public static UserBtnNotifController Get { get { return _instance ?? (_instance = new UserBtnNotifController()); } }

	/// <summary>
	/// The shop was opened: its current version counts as seen.
	/// </summary>
	public void ResetShopBtnCnt()
	{
		UserController.Get.CurrentUser.settings.shopSeenVersion = SettingsController.Get.ShopVersion;
		UserController.Get.Save();
	}
}
