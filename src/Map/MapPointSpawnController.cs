using System.Collections.Generic;
using engine.unity;
using UnityEngine;

/// <summary>
/// Spawns the map points near the player and the enemy portal in front of it.
/// </summary>
public sealed class MapPointSpawnController
{
	/// <summary>
	/// Points and the portal spawn only while this is set; the AR screens clear it while they are open.
	/// </summary>
	public static bool enablemobs = true;

	private const int CreatureCount = 3;
	private const int TrainerMonCount = 3;
	private const float PointDistance = 8f;

	private static MapPointSpawnController _instance;
	private GameObject _points;

	public static MapPointSpawnController Get
	{
		get { return _instance ?? (_instance = new MapPointSpawnController()); }
	}

	/// <summary>
	/// The map around the player loaded: the points of the last load that are left go, and wild
	/// creatures, a trainer and a gold bar are placed on a ring around the player.
	/// </summary>
	public void SpawnMobs(Vector3 center)
	{
		if (!enablemobs)
			return;

		Object.Destroy(_points);
		_points = new GameObject("MapPoints");
		for (int i = 0; i < CreatureCount; i++)
		{
			PixelMonData mon = CustomContentController.Get.GetRandomValidMon(new HashSet<int>());
			Place<PixelMonPoint>(PrefabDefinitions.PathToPixelMons + "/" + mon.prefabName, "Creature", center, i).pixelMonData = mon;
		}
		TrainerPoint trainer = Place<TrainerPoint>("Prefabs/Map/TrainerPoint", "Trainer", center, CreatureCount);
		for (int i = 0; i < TrainerMonCount; i++)
			trainer.TrainerMons.Add(CustomContentController.Get.GetRandomValidMon(new HashSet<int>()));
		List<MiniGameData> games = MiniGameStorageData.Get.GetValues();
		Place<GoldBarPoint>("Prefabs/Map/GoldBarPoint", "GoldBar", center, CreatureCount + 1).miniGame = games[Random.Range(0, games.Count)];
	}

	private T Place<T>(string prefab, string name, Vector3 center, int index) where T : MapGamePoint
	{
		T point = Object.Instantiate(Resources.Load<GameObject>(prefab), _points.transform).GetComponent<T>();
		point.name = name;
		point.transform.position = center + Quaternion.Euler(0f, index * 360f / (CreatureCount + 2), 0f) * Vector3.forward * PointDistance;
		return point;
	}

	/// <summary>
	/// Opens an enemy portal in front of the player (the end of a search for an enemy).
	/// </summary>
	public void SpawnEnemyPortal()
	{
		if (!enablemobs)
			return;

		Transform player = MonoSingleton<MapUnitsController>.Get.MyPlayer.transform;
		EnemyPortal portal = new GameObject("EnemyPortal").AddComponent<EnemyPortal>();
		portal.transform.position = player.position + player.forward * EnemyPortal.DistanceFromPlayer;
	}
}

/// <summary>
/// An enemy portal on the map: while it is open map input is blocked; after OpenTime the rival comes
/// out, the fight window opens and the portal closes, bringing the map UI back.
/// </summary>
public sealed class EnemyPortal : MonoBehaviour
{
	public const float DistanceFromPlayer = 5f;
	public const float OpenTime = 2f;

	void Start()
	{
		MonoSingleton<MapUnitsController>.Get.Dispatch(MapUnitsController.EventType.ENEMY_PORTAL_APPEAR, new MapUnitsController.MapUnitsEventArgs());
		Invoke("OpenFight", OpenTime);
	}

	private void OpenFight()
	{
		// A rival from a search has no trainer, nick or cups: the fight window makes them up.
		FightWindow.Show(new FightWindowParams(null, null, null, 0));
		MonoSingleton<MapUnitsController>.Get.Dispatch(MapUnitsController.EventType.ENEMY_PORTAL_DISAPPEAR, new MapUnitsController.MapUnitsEventArgs());
		MapScreen.Get.SetActiveUI(true);
		Destroy(gameObject);
	}
}
