/// <summary>
/// Currencies of the user. ESSENTIAL and PREMIUM name one currency, GOLD and COIN another; Silver is the gems of the shop and bank.
/// </summary>
public enum MoneyType
{
	NONE = 0,
	ESSENTIAL = 1,
	PREMIUM = 1,
	Silver = 2,
	GOLD = 3,
	COIN = 3,
	CANDY = 4,
}

public enum RarityType
{
	Common = 0,
	Rare = 1,
	Epic = 2,
	RARITY_TYPE_COMMON = 0,
	RARITY_TYPE_RARE = 1,
	RARITY_TYPE_EPIC = 2,
}

public enum ArtikulType
{
	PIXELMON,
	SKIN,
	CUBE,
	PICK,
	ASTRAL_TWIN,
	BOOST,
}

public enum ElementType
{
	FIRE,
	WATER,
	GRASS,
}

/// <summary>
/// Shop blocks by purpose; a block's number in the data gives its place in the shop.
/// </summary>
public enum ShopItemsBlockType
{
	NONE,
	CUBE,
	PICK,
	ESSENTIAL,
	ASTRAL_TWIN,
	PIXELMON,
}

public enum JoisticPosition
{
	LEFT,
	RIGHT,
}

public enum NotifyType
{
	COMMON,
	ASTRAL,
}

public enum BannerType
{
	IMAGE,
}

public enum BannerPoint
{
	ADS_INSIDE,
	ON_START_GAME,
}

public enum AudioEvent
{
	POKEMON_RESULT_WINDOW,
	BATTLE_WIN,
	BATTLE_LOSE,
}
