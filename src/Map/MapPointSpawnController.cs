using engine.unity;
using UnityEngine;

/// <summary>
/// Spawns the enemy portal on the map in front of the player.
/// </summary>
public sealed class MapPointSpawnController
{
	/// <summary>
	/// The portal spawns only while this is set; the AR screens clear it while they are open.
	/// </summary>
	public static bool enablemobs = true;

	private static MapPointSpawnController _instance;

	public static MapPointSpawnController Get
	{
		get { return _instance ?? (_instance = new MapPointSpawnController()); }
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
