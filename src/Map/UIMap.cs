using engine.input;
using engine.unity;
using UnityEngine;

/// <summary>
/// The map UI: the touch area that turns and zooms the camera, the joystick shown in joystick mode and
/// the place names.
/// </summary>
[RequireComponent(typeof(UITouchArea))]
public class UIMap : MonoBehaviour
{
	private static UIMap _instance;

	public UIJoystick joystickController;
	public UIMapNamesController namesController;

	public static UIMap Get
	{
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
		if (joystickController == null)
			joystickController = MapObjects.Child(transform, "Joystick").AddComponent<UIJoystick>();
		if (namesController == null)
			namesController = MapObjects.Child(transform, "Names").AddComponent<UIMapNamesController>();
	}

	void Start()
	{
		ResetJoistickPosition();
		UpdateControl();
	}

	void OnDestroy()
	{
		if (_instance == this)
			_instance = null;
	}

	/// <summary>
	/// Shows the joystick only while the player moves by joystick.
	/// </summary>
	public void UpdateControl()
	{
		ProcessSharedData data = MonoSingleton<MapUnitsController>.Get.MyPlayer.GetComponent<PlayerComponents>().playerControlController.SharedData;
		joystickController.gameObject.SetActive(data.currentTypeMoving == ProcessSharedData.TypeMoving.Joystick);
	}

	/// <summary>
	/// Puts the joystick on the side the user's settings name.
	/// </summary>
	public void ResetJoistickPosition()
	{
		joystickController.SetSide(UserController.Get.CurrentUser.settings.joistickPosition);
	}
}

/// <summary>
/// On-screen stick in a bottom corner; while pressed it feeds the move axes with its offset.
/// </summary>
public sealed class UIJoystick : MonoBehaviour
{
	/// <summary>
	/// Stick radius as a part of the screen height.
	/// </summary>
	private const float RadiusPart = 0.12f;

	private VirtualInputAxis _axisForward;
	private VirtualInputAxis _axisSide;
	private bool _isLeft = true;
	private bool _isHeld;

	private float Radius
	{
		get { return Screen.height * RadiusPart; }
	}

	private Vector3 Center
	{
		get
		{
			float offset = Radius * 1.5f;
			return new Vector3(_isLeft ? offset : Screen.width - offset, offset, 0f);
		}
	}

	void Awake()
	{
		_axisForward = VirtualInputController.RegisterVirtualAxis(new VirtualInputAxis(VirtualInputAxes.HORIZONTAL));
		_axisSide = VirtualInputController.RegisterVirtualAxis(new VirtualInputAxis(VirtualInputAxes.VERTICAL));
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
			_isHeld = WindowController.Get.ActiveWindow == null && CheckMousePositionInJoystickArea(Input.mousePosition);
		if (!Input.GetMouseButton(0))
			_isHeld = false;

		Vector3 stick = Vector3.zero;
		if (_isHeld)
		{
			stick = Vector3.ClampMagnitude((FlatPosition(Input.mousePosition) - Center) / Radius, 1f);
		}
		// The move processes read HORIZONTAL as forward (latitude) and VERTICAL as sideways.
		_axisForward.Update(stick.y, 1f);
		_axisSide.Update(stick.x, 1f);
	}

	void OnDisable()
	{
		_isHeld = false;
		_axisForward.Update(0f, 1f);
		_axisSide.Update(0f, 1f);
	}

	public void SetSide(JoisticPosition side)
	{
		_isLeft = side == JoisticPosition.LEFT;
	}

	public bool CheckMousePositionInJoystickArea(Vector3 position)
	{
		return gameObject.activeInHierarchy && (FlatPosition(position) - Center).magnitude <= Radius;
	}

	private static Vector3 FlatPosition(Vector3 position)
	{
		position.z = 0f;
		return position;
	}
}
