/// <summary>
/// Resources paths of images.
/// </summary>
public static class ImageDefinitions
{
	public const string PathToImages = "UI/Images";
	public const string PathToIcons = "UI/Icons";
	public const string PathToBank = "UI/Bank";
	public const string PathToElements = "UI/Elements";
	public const string PathToSkins = "Skins";
}

/// <summary>
/// Resources paths of prefabs.
/// </summary>
public static class PrefabDefinitions
{
	public const string PathToPixelMons = "Prefabs/PixelMons";
	public const string PathToBonusOnMap = "Prefabs/BonusOnMap";
	public const string PathToChestOnMap = "Prefabs/ChestOnMap";
}

/// <summary>
/// Tags and layers.
/// </summary>
public static class LayerDefinitions
{
	public const string SpawnBonusMapTag = "SpawnBonusMap";
}
