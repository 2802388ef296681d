using System.Collections.Generic;
using System.IO;
using System.Linq;
using ActionStreetMap.Core;
using UnityEngine;

/// <summary>
/// Keeps the 3x3 tiles around the player loaded, and has map points spawned on each load. A tile is
/// a ground quad on the Quad layer that map taps hit; its geo bounds are written to the tile cache.
/// </summary>
public sealed class TileManager
{
	public const float TileSize = 250f;

	/// <summary>
	/// Forces the next position change to load the tiles again.
	/// </summary>
	public static bool IsNeedReloadTiles;

	private readonly Transform _root;
	private readonly ASMController _map;
	private readonly Dictionary<string, GameObject> _tiles = new Dictionary<string, GameObject>();
	private int _x;
	private int _y;

	public TileManager(Transform root, ASMController map)
	{
		_root = root;
		_map = map;
	}

	/// <summary>
	/// Loads the tiles around the position when it is in another tile than before, raising the map
	/// loading start and end.
	/// </summary>
	public void Update(MapPoint position)
	{
		int x = Mathf.FloorToInt(position.X / TileSize);
		int y = Mathf.FloorToInt(position.Y / TileSize);
		if (_tiles.Count > 0 && !IsNeedReloadTiles && x == _x && y == _y)
			return;

		ChangeMapLoadingStateEvent.GlobalDispatch(new ChangeMapLoadingStateEventArgs(true));

		if (IsNeedReloadTiles)
			Unload(key => true);
		IsNeedReloadTiles = false;
		_x = x;
		_y = y;
		Unload(key => !IsNear(key));

		Directory.CreateDirectory(ASMController.CachePath);
		for (int dx = -1; dx <= 1; dx++)
		{
			for (int dy = -1; dy <= 1; dy++)
			{
				string key = (x + dx) + "_" + (y + dy);
				if (!_tiles.ContainsKey(key))
					_tiles[key] = LoadTile(key, x + dx, y + dy);
			}
		}

		ChangeMapLoadingStateEvent.GlobalDispatch(new ChangeMapLoadingStateEventArgs(false));
		MapPointSpawnController.Get.SpawnMobs(new Vector3(position.X, 0f, position.Y));
	}

	private bool IsNear(string key)
	{
		string[] parts = key.Split('_');
		return Mathf.Abs(int.Parse(parts[0]) - _x) <= 1 && Mathf.Abs(int.Parse(parts[1]) - _y) <= 1;
	}

	private void Unload(System.Func<string, bool> match)
	{
		foreach (string key in _tiles.Keys.Where(match).ToList())
		{
			GameObject.Destroy(_tiles[key]);
			_tiles.Remove(key);
		}
	}

	private GameObject LoadTile(string key, int x, int y)
	{
		GameObject tile = new GameObject("Tile_" + key);
		tile.tag = "osm.tile";
		tile.layer = LayerMask.NameToLayer("Quad");
		tile.transform.SetParent(_root, false);
		tile.transform.position = new Vector3((x + 0.5f) * TileSize, 0f, (y + 0.5f) * TileSize);
		tile.AddComponent<BoxCollider>().size = new Vector3(TileSize, 0.1f, TileSize);

		string cacheFile = Path.Combine(ASMController.CachePath, key + ".tile");
		if (!File.Exists(cacheFile))
		{
			GeoCoordinate min = _map.GetGeoByMapPosition(new MapPoint(x * TileSize, y * TileSize));
			GeoCoordinate max = _map.GetGeoByMapPosition(new MapPoint((x + 1) * TileSize, (y + 1) * TileSize));
			File.WriteAllText(cacheFile, string.Format(System.Globalization.CultureInfo.InvariantCulture,
				"{0},{1},{2},{3}", min.Latitude, min.Longitude, max.Latitude, max.Longitude));
		}
		return tile;
	}
}
