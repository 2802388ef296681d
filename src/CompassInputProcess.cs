/*
 * Smooths the device compass into the shared compassHeading. Changes are accumulated without
 * wrapping, so the lerp never swings the long way round 0/360. A camera drag resets the tracked
 * heading to the camera's yaw and turns off auto-rotate.
 */
using UnityEngine;

public sealed class CompassInputProcess : BaseProcess
{
	private float _compass;
	private float _lastCompass;
	private float _lastCompassLerp;

	private float _compassAverage;
	private float _compassAverageTime;
	private int _compassAverageCount;

	public override void Init(ProcessSharedData data)
	{
		base.Init(data);

		_compass = Application.isEditor ? _data.fpController.compassHeading : Input.compass.trueHeading;
		_lastCompass = _compass;
		_lastCompassLerp = _compass;
	}

	public override void Update()
	{
		if(Mathf.Abs(_data.camRotation.x) > 0.01f)
		{
			_data.fpController.autoRotate = false;
			_lastCompass = _data.fpController.playerComponents.PlayerCameraController.CameraTransform.eulerAngles.y;
			_compass = _lastCompass;
			_lastCompassLerp = _lastCompass;
		}

		float compass = Application.isEditor ? _data.fpController.compassHeading : Input.compass.trueHeading;
		float diff = Mathf.Abs(compass - _lastCompass);
		float signor = Mathf.Sign(compass - _lastCompass);
		
		// Changes of 10 degrees or less are ignored. A jump above 320 is treated as a wrap: from
		// 355 to 5 the diff is 350 and the sign is -1, so +10 is added rather than -350.
		if(diff > 10)
		{
			float realCompass = diff > 320f ? -signor*(360-diff) : signor*diff;
			_compass += realCompass;
			_lastCompass = compass;
		}
		_lastCompassLerp = Mathf.Lerp(_lastCompassLerp, _compass, Time.smoothDeltaTime*3f);
		_data.compassHeading = _lastCompassLerp;
		_data.autoRotate = _data.fpController.autoRotate;
	}
}
