using System.Collections.Generic;

/// <summary>
/// A creature; its id is also the id of its artikul.
/// </summary>
public class PixelMonData
{
	public int id;
	public string title;
	public string iconName;
	public string prefabName;
	public RarityType rarityType;
	public int elementTypeDataID;
}

/// <summary>
/// Stats of a creature at one level, and the copies and essential that training to the next level costs.
/// </summary>
public class PixelmonLevelData
{
	public int pixelmonId;
	public int level;
	public int hp;
	public int damage;
	public int abilityDamage;
	public int abilityProbability;
	public int combatPower;
	public int monCount;
	public int essentialCount;
}

/// <summary>
/// Anything the user can own. lifeTime is in seconds (astral twin), durability in strikes (pick).
/// </summary>
public class ArtikulData
{
	public int id;
	public ArtikulType type;
	public string imagePath;
	public int lifeTime;
	public int durability;
}

/// <summary>
/// The catch cube; id is its artikul id.
/// </summary>
public class CubeData
{
	public int id;
}

public class CritElementData
{
	public ElementType critElemetType;
	public int critChance;
	public float critValue;
}

public class ElementData
{
	public int id;
	public ElementType elementType;
	public List<CritElementData> critElementList = new List<CritElementData>();
}

public class ShopBlockData
{
	public int number;
	public ShopItemsBlockType type;
	public string title;
	public bool isMon;
	public string messageTitle;
	public string messageDescr;
}

public class BankData
{
	public string key;
	public int moneyCount;
}

public class SkinData
{
	public int id;
	public string skinName;
	public bool useHat;
	public string exportUrl;
}

/// <summary>
/// One possible drop of a bonus: an artikul, or money when money is set.
/// </summary>
public class BonusItemData
{
	public int artikulId;
	public MoneyType money;
	public int min;
	public int max;
	public int chance;
}

/// <summary>
/// With picks 0 every item rolls its chance (percent); otherwise picks items are drawn, weighted by chance.
/// </summary>
public class BonusData
{
	public int id;
	public int picks;
	public List<BonusItemData> items = new List<BonusItemData>();
}

/// <summary>
/// A pickup thrown from a chest; id is the artikul id it gives.
/// </summary>
public class BonusOnMapData
{
	public int id;
	public int artikulId;
	public string prefabName;
	public int lifeTime;
}

public class ChestOnMapData
{
	public int id;
	public string prefabName;
	public int bonusId;
}

public class ChestSpawnData
{
	public int id;
	public int chance;
	public int chestOnMapId;
}

public class ChestSpawnPointData
{
	public string prefab_name;
	public int delay;
	public List<int> chest_spawn_ids = new List<int>();
}

public class GroupChestSpawnPoint
{
	public string group_tag;
	public int min_chest_count;
	public int max_chest_count;
	public List<ChestSpawnPointData> list_spawn_point = new List<ChestSpawnPointData>();
}

/// <summary>
/// A map trainer, carried in the fight window's parameters.
/// </summary>
public class TrainerData
{
}

/// <summary>
/// A cups range; its creatures level is the level of the bots met in it.
/// </summary>
public class LeagueData
{
	public int id;
	public int minCups;
	public int maxCups;
	public int level;
	public int winCups;
	public int loseCups;
	public int winBonusId;
	public int trainerBonusId;
}

public class NotifyData
{
	public NotifyType type;
	public string text;
}

public class SettingsData
{
	public int shopVersion;
	public int surePvpWinCount;
	public int botPixelMonBonus;
	public int lureBonusForADS;
	public int shopBonusForADS;
	public int bankBonusForADS;
	public int commonBonusForADS;
	public int cubesCntForAds;
	public int catchEssential;
	public int startBonusId;
	public string startNick;
	public bool useTutorial;
	public bool useCustomCube;
	public bool hideCap;
	public List<int> hiddenMons = new List<int>();
}
