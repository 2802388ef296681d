using engine.input;
using engine.unity;
using UnityEngine;

/// <summary>
/// The map's touch area: a drag feeds the camera-turn axis, a two-finger pinch or the mouse wheel the
/// zoom axis.
/// </summary>
public sealed class UITouchArea : MonoBehaviour
{
	private const float ZoomPerPinchPixel = 0.05f;
	private const float ZoomPerWheelStep = 5f;

	/// <summary>
	/// Set while one finger steers the joystick: only single touches are read, so there is no pinch zoom.
	/// </summary>
	public static bool updateOnlySingleTouche;

	private VirtualInputAxis _axisRotate;
	private VirtualInputAxis _axisZoom;
	private Vector3 _lastPosition;
	private bool _isDrag;
	private float _lastPinch;

	void Awake()
	{
		_axisRotate = VirtualInputController.RegisterVirtualAxis(new VirtualInputAxis(VirtualInputAxes.CAMERA_ROTATE_X));
		_axisZoom = VirtualInputController.RegisterVirtualAxis(new VirtualInputAxis(VirtualInputAxes.CAMERA_ZOOM));
	}

	void Update()
	{
		Vector3 position = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			_lastPosition = position;
			// A press on a window or on the joystick does not turn the camera.
			_isDrag = WindowController.Get.ActiveWindow == null
				&& (UIMap.Get == null || !UIMap.Get.joystickController.CheckMousePositionInJoystickArea(position));
		}

		bool isDragging = _isDrag && Input.GetMouseButton(0);
		_axisRotate.UpdatePosition(position, isDragging ? position - _lastPosition : Vector3.zero);
		_lastPosition = position;
		_axisZoom.Update(ReadZoom(), 1f);
	}

	void OnDisable()
	{
		_isDrag = false;
		_axisRotate.UpdatePosition(_lastPosition, Vector3.zero);
		_axisZoom.Update(0f, 1f);
	}

	/// <summary>
	/// Positive when the fingers spread or the wheel turns up: the camera comes closer.
	/// </summary>
	private float ReadZoom()
	{
		if (!updateOnlySingleTouche && Input.touchCount == 2)
		{
			float pinch = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
			float step = _lastPinch > 0f ? (pinch - _lastPinch) * ZoomPerPinchPixel : 0f;
			_lastPinch = pinch;
			return step;
		}

		_lastPinch = 0f;
		return Input.mouseScrollDelta.y * ZoomPerWheelStep;
	}
}
