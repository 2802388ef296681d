using engine.data;

/// <summary>
/// Game settings from the deploy data.
/// </summary>
public sealed class SettingsController
{
	private static SettingsController _instance;

	public static SettingsController Get { get { return _instance ?? (_instance = new SettingsController()); } }

	public SettingsData Data = new SettingsData();

	public int ShopVersion { get { return Data.shopVersion; } }
	public int SurePvpWinCount { get { return Data.surePvpWinCount; } }
	public int BotPixelMonBonus { get { return Data.botPixelMonBonus; } }
	public int LureBonusForADS { get { return Data.lureBonusForADS; } }
	public int ShopBonusForADS { get { return Data.shopBonusForADS; } }
	public int BankBonusForADS { get { return Data.bankBonusForADS; } }
	public int CommonBonusForADS { get { return Data.commonBonusForADS; } }
	public int CubesCntForAds { get { return Data.cubesCntForAds; } }
	/// <summary>
	/// Essential given with each creature caught on the map.
	/// </summary>
	public int CatchEssential { get { return Data.catchEssential; } }

	/// <summary>
	/// Number of creatures in the game.
	/// </summary>
	public int PixelmonsCnt { get { return PixelMonStorageData.Get.Data.Count; } }
}
