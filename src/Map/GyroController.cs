using UnityEngine;

/// <summary>
/// Holds an AR camera at its start rotation, which depends on whether the device has a gyroscope
/// (its attitude is not read).
/// </summary>
public sealed class GyroController
{
	private static GyroController _instance;

	public bool active;

	private Transform _camera;

	public static GyroController Get
	{
		get { return _instance ?? (_instance = new GyroController()); }
	}

	/// <summary>
	/// With a gyroscope the camera's parent tilts to face up like the device lying flat; without one
	/// both stay level.
	/// </summary>
	public Vector3 GetStartCameraParentRotation
	{
		get { return SystemInfo.supportsGyroscope ? new Vector3(90f, 0f, 0f) : Vector3.zero; }
	}

	public Vector3 GetStartCameraRotation
	{
		get { return SystemInfo.supportsGyroscope ? new Vector3(0f, 0f, 180f) : Vector3.zero; }
	}

	public void SetCamera(GameObject camera)
	{
		_camera = camera.transform;
	}

	/// <summary>
	/// Holds the camera while active. No attitude is read here, so it stays at its start rotation.
	/// </summary>
	public void Update()
	{
		if (!active || _camera == null)
			return;

		_camera.localEulerAngles = GetStartCameraRotation;
	}

	/// <summary>
	/// Lets go of the camera.
	/// </summary>
	public void Free()
	{
		active = false;
		_camera = null;
	}
}
