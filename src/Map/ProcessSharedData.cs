using System;
using engine.unity;
using UnityEngine;

/// <summary>
/// State shared by the player's map processes: how the player moves, the GPS filter, camera input
/// and the input-block flags.
/// </summary>
public sealed class ProcessSharedData
{
	public enum TypeMoving
	{
		GPS,
		Joystick
	}

	public enum MovingState
	{
		Stay,
		Moving
	}

	/// <summary>
	/// UI height the touch positions are scaled to, like NGUI's UIRoot.
	/// </summary>
	private const float ReferenceScreenHeight = 720f;

	public PlayerControlController fpController;
	public GPSKalmanFilter rawMovement = new GPSKalmanFilter();

	public TypeMoving currentTypeMoving { get; private set; }
	public MovingState currentMovingState = MovingState.Stay;
	public Action<MovingState> OnChangeMovingState = delegate { };
	public Action OnAtsralDoubleComplete = delegate { };

	/// <summary>
	/// The transform GPS fixes move: the player, or the astral double while it is out.
	/// </summary>
	public Transform PlayerTransformForGPS;

	public bool autoRotate;
	/// <summary>
	/// x: camera turn from this frame's drag (its sign gives the direction around the player), y: zoom step.
	/// </summary>
	public Vector2 camRotation;
	public float compassHeading;

	public float screenAspect;
	public Vector3 centerScreen;
	public Vector3 playerScreenPosition;
	/// <summary>
	/// Drag per frame (pixels) above which a press counts as a camera drag, not a tap.
	/// </summary>
	public float touchSensivity = 5f;

	public bool isInputBlockByWindow;
	public bool isInputBlockByScreen;
	public bool isInputBlockByPortal;
	public bool isInputBlockByTutorial;
	/// <summary>
	/// Set until the map around the first GPS fix has loaded.
	/// </summary>
	public bool isBlockAsmUpdateMapByFirstLoading = true;

	public bool isInputBlockProcess
	{
		get
		{
			return isInputBlockByWindow || isInputBlockByScreen || isInputBlockByPortal || isInputBlockByTutorial
				|| isBlockAsmUpdateMapByFirstLoading;
		}
	}

	public ProcessSharedData(PlayerControlController controller)
	{
		fpController = controller;
		PlayerTransformForGPS = controller.CachedTransform;
		autoRotate = controller.autoRotate;
		screenAspect = ReferenceScreenHeight / Screen.height;
		centerScreen = new Vector3(Screen.width, Screen.height, 0f) * 0.5f * screenAspect;
		// A window already open when the player appears (e.g. the loading window) blocks until it hides.
		isInputBlockByWindow = WindowController.Get.ActiveWindow != null;
	}

	public void SetTypeMoving(TypeMoving type)
	{
		currentTypeMoving = type;
	}
}
