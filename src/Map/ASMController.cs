using System;
using System.IO;
using ActionStreetMap.Core;
using UnityEngine;

/// <summary>
/// The street map. World x/z are metres east/north of the start position; the tiles around the
/// player are kept loaded as it moves.
/// </summary>
public sealed class ASMController : MonoBehaviour
{
	private static ASMController _instance;

	private GeoCoordinate _start;
	private bool _isStartSet;
	private TileManager _tileManager;

	public static ASMController Get
	{
		get { return _instance; }
	}

	/// <summary>
	/// Folder of the tile cache.
	/// </summary>
	public static string CachePath
	{
		get { return Path.Combine(Application.persistentDataPath, "MapCache"); }
	}

	void Awake()
	{
		_instance = this;
		_tileManager = new TileManager(transform, this);
	}

	void OnDestroy()
	{
		if (_instance == this)
			_instance = null;
	}

	/// <summary>
	/// Sets the geo position of the world origin. It is set once, so world positions stay consistent.
	/// </summary>
	public void SetStartMapPosition(GeoCoordinate position)
	{
		if (_isStartSet)
			return;

		_start = position;
		_isStartSet = true;
	}

	/// <summary>
	/// Fixes the world origin at the last known location when no GPS fix has set it (joystick moving).
	/// </summary>
	public void SetFixedStartMapPosition()
	{
		LocationInfo location = Input.location.lastData;
		SetStartMapPosition(new GeoCoordinate(location.latitude, location.longitude));
	}

	public MapPoint GetMapByGeoPosition(GeoCoordinate position)
	{
		double metersPerLongitude = GPSKalmanFilter.DEG_TO_METER * Math.Cos(_start.Latitude * Math.PI / 180d);
		return new MapPoint((float)((position.Longitude - _start.Longitude) * metersPerLongitude),
			(float)((position.Latitude - _start.Latitude) * GPSKalmanFilter.DEG_TO_METER));
	}

	public GeoCoordinate GetGeoByMapPosition(MapPoint point)
	{
		double metersPerLongitude = GPSKalmanFilter.DEG_TO_METER * Math.Cos(_start.Latitude * Math.PI / 180d);
		return new GeoCoordinate(_start.Latitude + point.Y / GPSKalmanFilter.DEG_TO_METER,
			_start.Longitude + point.X / metersPerLongitude);
	}

	/// <summary>
	/// The player's map position changed: loads the tiles around it when it entered another tile.
	/// </summary>
	public void OnMapPositionChanged(MapPoint position)
	{
		_tileManager.Update(position);
	}

	/// <summary>
	/// Empties the tile cache; the tiles load again on the next move.
	/// </summary>
	public void ClearCache()
	{
		if (Directory.Exists(CachePath))
			Directory.Delete(CachePath, true);
		TileManager.IsNeedReloadTiles = true;
	}
}
