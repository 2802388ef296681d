using UnityEngine;

/// <summary>
/// The map camera: it looks down at the player from a turn angle around it and a zoom distance.
/// </summary>
public sealed class PlayerCameraController : MonoBehaviour
{
	private const float Pitch = 50f;
	private const float MinPitch = 20f;
	private const float MaxPitch = 85f;
	private const float MinDistance = 15f;
	private const float MaxDistance = 80f;
	/// <summary>
	/// Degrees of turn per unit of Rotation input (drag pixels).
	/// </summary>
	private const float RotateSpeed = 0.5f;

	public Camera PlayerCamera;

	private float _pitch = Pitch;
	private float _yaw;
	private float _distance = 35f;

	public Transform CameraTransform
	{
		get { return PlayerCamera.transform; }
	}

	void Awake()
	{
		if (PlayerCamera == null)
			PlayerCamera = MapObjects.Child(transform, "PlayerCamera").AddComponent<Camera>();
		// Kept out of the player's hierarchy so the player's turns do not swing it.
		CameraTransform.SetParent(null, false);
		Apply();
	}

	void LateUpdate()
	{
		Apply();
	}

	void OnDestroy()
	{
		if (PlayerCamera != null)
			Destroy(PlayerCamera.gameObject);
	}

	/// <summary>
	/// Turns the camera: x tilts it, y turns it around the player.
	/// </summary>
	public void Rotation(float x, float y)
	{
		_pitch = Mathf.Clamp(_pitch + x * RotateSpeed, MinPitch, MaxPitch);
		_yaw = Mathf.Repeat(_yaw + y * RotateSpeed, 360f);
		Apply();
	}

	/// <summary>
	/// Moves the camera away from the player (positive) or toward it, within its limits.
	/// </summary>
	public void Zoom(float delta)
	{
		_distance = Mathf.Clamp(_distance + delta, MinDistance, MaxDistance);
		Apply();
	}

	/// <summary>
	/// Turns the camera to a heading, as auto-rotate does with the compass.
	/// </summary>
	public void SetYaw(float yaw)
	{
		_yaw = Mathf.Repeat(yaw, 360f);
		Apply();
	}

	private void Apply()
	{
		Quaternion rotation = Quaternion.Euler(_pitch, _yaw, 0f);
		CameraTransform.rotation = rotation;
		CameraTransform.position = transform.position + rotation * new Vector3(0f, 0f, -_distance);
	}
}
