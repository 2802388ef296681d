using System.Collections.Generic;

/// <summary>
/// The saved user: profile, stats, settings, money, owned artikuls and creatures, deck.
/// </summary>
public class UserData
{
	public UserInfo user = new UserInfo();
	public UserStats stats = new UserStats();
	public UserSettings settings = new UserSettings();
	public Dictionary<MoneyType, int> money = new Dictionary<MoneyType, int>();
	public List<UserArtikul> artikuls = new List<UserArtikul>();
	public List<UserPixelmon> pixelmons = new List<UserPixelmon>();
	public List<int> deck = new List<int>();
}

public class UserInfo
{
	public string nick;
	public int cups;
}

public class UserStats
{
	public int trainersFight;
	public int fightsWin;
	public int pokemonsCaught;
	public int pokemonsTrained;
	public int adsShown;
	public int astralTwinsComplete;
	public int metersWalked;
	public int screenShots;
}

public class UserSettings
{
	public int shopSeenVersion;
	public bool activeAR;
	public JoisticPosition joistickPosition;
	public int activeSkinId;
	public int slotArtikulId;
	public int pickStrikes;
	public int tutorialStep;
	/// <summary>
	/// The banners' interval counters (BannerData.currInterval), in the data's order.
	/// </summary>
	public List<int> bannerIntervals = new List<int>();
}

/// <summary>
/// The user's record of one artikul; Id numbers the user's records.
/// </summary>
public class UserArtikul
{
	public int Id;
	public int artikulId;
	public int amount;
}

/// <summary>
/// An owned creature's level and saved HP.
/// </summary>
public class UserPixelmon
{
	public int id;
	public int level;
	public int hp;
}
