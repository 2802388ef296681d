/*
 * Keeps each list of the data scheme as a singleton storage with an index by key. Each subclass
 * only says which int is its item's key. Fill replaces the list and rebuilds the index. Lookups go
 * through GetObjectByKey or a copied GetValues. DataScheme has one member per list of the JSON
 * file, and ShopData describes one shop item.
 */
using System.Collections.Generic;
using engine.data;

namespace engine.data
{
	/// <summary>
	/// A shop item: count of an artikul (or of money when moneyType is set) for cost gems, shown in block number block.
	/// </summary>
	public class ShopData
	{
		public int id;
		/// <summary>
		/// Matches ShopBlockData.number, which is the key of ShopBlockStorageData.
		/// </summary>
		public int block;
		public int sort;
		public string title;
		public string icon;
		public int cost;
		public int count;
		public bool isNew;
		public int artikulId;
		public MoneyType moneyType;
	}

	/// <summary>
	/// One list of the deploy data scheme, kept in load order and by key.
	/// </summary>
	public abstract class StorageData<TSelf, T> where TSelf : StorageData<TSelf, T>, new() where T : class
	{
		/// <summary>
		/// A static field in a generic class is separate for each closed type, so every subclass
		/// has its own singleton.
		/// </summary>
		private static TSelf _instance;
		private List<T> _items = new List<T>();

		public static TSelf Get { get { return _instance ?? (_instance = new TSelf()); } }

		/// <summary>
		/// Holds one item per key. When keys repeat, the last item in the list wins here, while
		/// _items keeps all of them.
		/// </summary>
		public Dictionary<int, T> Data { get; } = new Dictionary<int, T>();

		protected abstract int KeyOf(T item);

		public void Fill(List<T> items)
		{
			// Keeps the list it is given rather than a copy. A null list leaves the storage empty.
			_items = items ?? new List<T>();
			Data.Clear();
			foreach (var item in _items)
			{
				Data[KeyOf(item)] = item;
			}
		}

		public T GetObjectByKey(int key)
		{
			T item;
			// An unknown key gives null instead of throwing. The class constraint on T is what
			// allows the null.
			return Data.TryGetValue(key, out item) ? item : null;
		}

		public List<T> GetValues()
		{
			// Returns a new list, so callers can search or sort it without changing the stored
			// order. The items themselves are shared.
			return new List<T>(_items);
		}
	}

	public sealed class PixelMonStorageData : StorageData<PixelMonStorageData, PixelMonData>
	{
		protected override int KeyOf(PixelMonData item) { return item.id; }
	}

	public sealed class SkinStorageData : StorageData<SkinStorageData, SkinData>
	{
		protected override int KeyOf(SkinData item) { return item.id; }
	}

	public sealed class ShopBlockStorageData : StorageData<ShopBlockStorageData, ShopBlockData>
	{
		protected override int KeyOf(ShopBlockData item) { return item.number; }
	}

	public sealed class ShopStorageData : StorageData<ShopStorageData, ShopData>
	{
		protected override int KeyOf(ShopData item) { return item.id; }
	}
}

/// <summary>
/// Levels are keyed by creature id and level together.
/// </summary>
public sealed class PixelmonLevelStorageData : StorageData<PixelmonLevelStorageData, PixelmonLevelData>
{
	/// <summary>
	/// Levels are indexed under the combined key. Key(7, 12) gives 7 * 1000 + 12 = 7012.
	/// </summary>
	protected override int KeyOf(PixelmonLevelData item) { return Key(item.pixelmonId, item.level); }

	/// <summary>
	/// A key is unique only while levels stay from 0 to 999. Level 1000 of creature 7 gives 8000,
	/// the same key as level 0 of creature 8.
	/// </summary>
	public static int Key(int pixelmonId, int level) { return pixelmonId * 1000 + level; }
}

public sealed class ArtikulStorageData : StorageData<ArtikulStorageData, ArtikulData>
{
	protected override int KeyOf(ArtikulData item) { return item.id; }
}

public sealed class ElementStorageData : StorageData<ElementStorageData, ElementData>
{
	protected override int KeyOf(ElementData item) { return item.id; }
}

public sealed class CubeStorageData : StorageData<CubeStorageData, CubeData>
{
	protected override int KeyOf(CubeData item) { return item.id; }
}

public sealed class BonusStorageData : StorageData<BonusStorageData, BonusData>
{
	protected override int KeyOf(BonusData item) { return item.id; }
}

public sealed class BonusOnMapStorageData : StorageData<BonusOnMapStorageData, BonusOnMapData>
{
	protected override int KeyOf(BonusOnMapData item) { return item.id; }
}

public sealed class ChestOnMapStorageData : StorageData<ChestOnMapStorageData, ChestOnMapData>
{
	protected override int KeyOf(ChestOnMapData item) { return item.id; }
}

public sealed class ChestBuyStorageData : StorageData<ChestBuyStorageData, ChestSpawnData>
{
	/// <summary>
	/// Holds the ChestSpawnData list, which StorageController fills from the scheme's chestSpawns.
	/// </summary>
	protected override int KeyOf(ChestSpawnData item) { return item.id; }
}

public sealed class LeagueStorageData : StorageData<LeagueStorageData, LeagueData>
{
	protected override int KeyOf(LeagueData item) { return item.id; }
}

public sealed class MiniGameStorageData : StorageData<MiniGameStorageData, MiniGameData>
{
	protected override int KeyOf(MiniGameData item) { return item.id; }
}

/// <summary>
/// The deploy data scheme as the server keeps it: one JSON file holding every list.
/// </summary>
public class DataScheme
{
	/// <summary>
	/// Members are read as JSON fields under these exact names. A list missing from the file stays
	/// null here, and Fill or StorageController replace it with an empty list.
	/// </summary>
	public SettingsData settings;
	public List<ArtikulData> artikuls;
	public List<PixelMonData> pixelmons;
	public List<PixelmonLevelData> pixelmonLevels;
	public List<ElementData> elements;
	public List<CubeData> cubes;
	public List<ShopBlockData> shopBlocks;
	public List<ShopData> shop;
	public List<BankData> bank;
	public List<SkinData> skins;
	public List<BonusData> bonuses;
	public List<BonusOnMapData> bonusesOnMap;
	public List<ChestOnMapData> chestsOnMap;
	public List<ChestSpawnData> chestSpawns;
	public List<LeagueData> leagues;
	public List<MiniGameData> miniGames;
	public List<BannerData> banners;
}
