/*
 * Starts the device location and compass services, checks the location status every frame and
 * feeds readings to the shared rawMovement. In joystick mode it also passes the two movement axes
 * to rawMovement before the GPS step. A failure shows a message window whose confirm action
 * restarts the services. The first Running status hides that window and starts passing location
 * data on.
 */
using engine.input;
using UnityEngine;

public sealed class GPSInputProcess : BaseProcess
{
	/// <summary>
	/// Seconds the location service may stay in Initializing before it is treated as failed.
	/// </summary>
	private const float initTime = 5f;

	private VirtualInputAxis _axisMoveX;
	private VirtualInputAxis _axisMoveY;
	private float _nextStartGpsServices;
	private bool _isGpsInited = false;

	public override void Init(ProcessSharedData data)
	{
		base.Init(data);

		_axisMoveX = VirtualInputController.RegisterVirtualAxis(new VirtualInputAxis(VirtualInputAxes.HORIZONTAL));
		_axisMoveX.Update(0f, 1f);

		_axisMoveY = VirtualInputController.RegisterVirtualAxis(new VirtualInputAxis(VirtualInputAxes.VERTICAL));
		_axisMoveY.Update(0f, 1f);

		StartGPS();
	}

	public override void Update()
	{
		switch(_data.currentTypeMoving)
		{
			case ProcessSharedData.TypeMoving.Joystick:
				{
					UpdateMoveFromInput();
					UpdateMoveFromGPS();
					break;
				}
			default:
				{
					UpdateMoveFromGPS();
					break;
				}
		}
	}

	public override void Destroy()
	{
		StopGPS();
	}

	private void StartGPS()
	{
		LocationService locationService = Input.location;
		// Unity's desired accuracy and update distance, both 10 metres.
		locationService.Start(10f, 10f);
		Input.compass.enabled = true;
		_isGpsInited = false;
		_nextStartGpsServices = initTime;
	}

	private void StopGPS()
	{
		LocationService locationService = Input.location;
		locationService.Stop();
		Input.compass.enabled = false;
		_nextStartGpsServices = initTime;
	}

	private void UpdateMoveFromGPS()
	{
		LocationService locationService = Input.location;

		if (!locationService.isEnabledByUser)
		{
			OnGPSFailed();
			return;
		}

		// The countdown runs only while the status is Initializing, so at 60 fps it fails after
		// about 300 frames. Once it drops below zero it stays there until StartGPS resets it.
		if (locationService.status == LocationServiceStatus.Initializing && _nextStartGpsServices > 0f)
		{
			_nextStartGpsServices -= Time.deltaTime;
			if (_nextStartGpsServices < 0f)
			{
				OnGPSFailed();
				return;
			}
		}

		if (locationService.status == LocationServiceStatus.Failed || locationService.status == LocationServiceStatus.Stopped)
		{
			OnGPSFailed();
			return;
		}

		if (locationService.status == LocationServiceStatus.Running && !_isGpsInited)
		{
			_nextStartGpsServices = initTime;
			OnGPSSuccess();
		}

		// Readings are passed on only after a Running status has been seen; a failure clears this
		// again.
		if (_isGpsInited)
		{
			_data.rawMovement.ProcessLocationInfoForMobile(locationService.lastData);
		}
	}

	private void OnGPSFailed()
	{
		_isGpsInited = false;

		// While any message window is showing, no new failure is dispatched or shown, so a failure
		// repeated every frame does not stack windows.
		if(MessageWindow.IsShowWindow)
			return;

		LocationService locationService = Input.location;
		_data.fpController.playerComponents.playerStateController.DispatchGPSStatusFailed(locationService.status);
		MessageWindow.Show(new MessageWindowParams(
			LocalizationManager.GetTranslate("ui.init.gps_error"),
			string.Empty,
			string.Empty,
			() => { StartGPS(); },
			LocalizationManager.GetTranslate("ui.ok"),
			null,
			"CANCEL",
			MessageWindowParams.MessageWndType.MESSAGE_ONLY_TYPE)
		{
			wndType = MessageWindowParams.MessageWndType.CANNOT_BE_CLOSED,
		});
	}

	private void OnGPSSuccess()
	{
		_isGpsInited = true;
		// Hides whatever message window is open, not only the GPS one.
		if(MessageWindow.IsShowWindow)
			MessageWindow.Get.Hide();
	}

	private void UpdateMoveFromInput()
	{
		_data.rawMovement.ProcessLocationInfoForDesktop(_axisMoveX.AxisValue, _axisMoveY.AxisValue);
	}
}
