using System.Collections.Generic;

/// <summary>
/// Gem packs sold through the store; gems are added only when the store answers paid.
/// </summary>
public sealed class BankController
{
	private static BankController _instance;

	public static BankController Get { get { return _instance ?? (_instance = new BankController()); } }

	public List<BankData> Positions = new List<BankData>();

	private BankController()
	{
		UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFinished;
	}

	/// <summary>
	/// The bank shows its positions in one block.
	/// </summary>
	public int BlockAmount { get { return Positions.Count > 0 ? 1 : 0; } }

	public List<BankData> GetBankPositions()
	{
		return new List<BankData>(Positions);
	}

	public void PurchaseMoney(string productId)
	{
		UM_InAppPurchaseManager.Purchase(productId);
	}

	private void OnPurchaseFinished(UM_PurchaseResult result)
	{
		if (!result.isSuccess || result.product == null)
		{
			return;
		}
		var position = Positions.Find(p => p.key == result.product.id);
		if (position != null)
		{
			UserController.Get.AddMoney(MoneyType.Silver, position.moneyCount);
		}
	}
}
