using engine.data;

/// <summary>
/// Lookups in the artikul data and the data tied to artikuls.
/// </summary>
public sealed class ArtikulController
{
	private static ArtikulController _instance;

	public static ArtikulController Get { get { return _instance ?? (_instance = new ArtikulController()); } }

	public ArtikulData GetArtikul(int artikulId)
	{
		return ArtikulStorageData.Get.GetObjectByKey(artikulId);
	}

	/// <summary>
	/// A creature's id is its artikul id.
	/// </summary>
	public PixelMonData GetPixelMonDataByArtikulId(int artikulId)
	{
		return PixelMonStorageData.Get.GetObjectByKey(artikulId);
	}

	public ElementData GetElementData(int elementId)
	{
		return ElementStorageData.Get.GetObjectByKey(elementId);
	}

	public ElementType GetPixelmonElementTypeByID(int pixelmonId)
	{
		return GetElementData(PixelMonStorageData.Get.GetObjectByKey(pixelmonId).elementTypeDataID).elementType;
	}

	/// <summary>
	/// The catch cube (the first of the data).
	/// </summary>
	public CubeData GetCubeData()
	{
		return CubeStorageData.Get.GetValues()[0];
	}

	public ArtikulData GetAstralTwinConsumableData()
	{
		return ArtikulStorageData.Get.GetValues().Find(a => a.type == ArtikulType.ASTRAL_TWIN);
	}

	public BonusOnMapData getBonusOnMapData(int bonusOnMapId)
	{
		return BonusOnMapStorageData.Get.GetObjectByKey(bonusOnMapId);
	}
}
