using UnityEngine;

/// <summary>
/// The player's parts, reached from its GameObject: control, camera, animation, state, network view
/// and the tap marker.
/// </summary>
[RequireComponent(typeof(PlayerControlController))]
[RequireComponent(typeof(PlayerCameraController))]
[RequireComponent(typeof(PlayerAnimatorController))]
[RequireComponent(typeof(PlayerStateController))]
[RequireComponent(typeof(PhotonView))]
[RequireComponent(typeof(MapUnitsRegistrator))]
[RequireComponent(typeof(SphereCollider))]
public sealed class PlayerComponents : MonoBehaviour
{
	/// <summary>
	/// Marker shown where the ground was tapped; it plays its particles there.
	/// </summary>
	public GameObject tapPoint;

	[HideInInspector]
	public PlayerControlController playerControlController;
	[HideInInspector]
	public PlayerStateController playerStateController;
	[HideInInspector]
	public PhotonView playerPhoton;

	public PlayerCameraController PlayerCameraController { get; private set; }
	public PlayerAnimatorController AnimatorController { get; private set; }
	public MapUnitsRegistrator MapUnitsRegistrator { get; private set; }

	void Awake()
	{
		gameObject.layer = LayerMask.NameToLayer("Player");
		playerControlController = GetComponent<PlayerControlController>();
		playerStateController = GetComponent<PlayerStateController>();
		playerPhoton = GetComponent<PhotonView>();
		PlayerCameraController = GetComponent<PlayerCameraController>();
		AnimatorController = GetComponent<PlayerAnimatorController>();
		MapUnitsRegistrator = GetComponent<MapUnitsRegistrator>();

		if (tapPoint == null)
			tapPoint = MapObjects.Child(transform, "tapPoint");
		if (tapPoint.GetComponent<ParticleSystem>() == null)
			tapPoint.AddComponent<ParticleSystem>();
		tapPoint.SetActive(false);
	}
}

/// <summary>
/// Marks a unit on the map; MapUnitsController marks the player's own unit.
/// </summary>
public sealed class MapUnitsRegistrator : MonoBehaviour
{
	public bool IsPlayer { get; internal set; }
}

/// <summary>
/// Reports changes of the player's state.
/// </summary>
public sealed class PlayerStateController : MonoBehaviour
{
	public void DispatchGPSStatusFailed(LocationServiceStatus status)
	{
		Debug.LogWarning("[PlayerState] GPS failed, location service " + status);
	}
}

/// <summary>
/// Builds the map's runtime objects that a prefab did not supply.
/// </summary>
internal static class MapObjects
{
	public static GameObject Child(Transform parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent, false);
		return child;
	}
}
