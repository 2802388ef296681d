/*
 * Turns pointer drags and zoom input into camera rotation and zoom each frame. Rotation is
 * measured as the angle of the pointer around the player's on-screen position, so the direction of
 * a drag around the player decides which way the camera turns. Both values go through the shared
 * camRotation before they are applied.
 */
using engine.input;
using UnityEngine;


public sealed class CameraInputProcess : BaseProcess
{
	private PlayerCameraController _cameraController;

	private VirtualInputAxis _axisDeltaRotateX;
	private VirtualInputAxis _axisDeltaZoom;

	/// <summary>
	/// Pointer angle from the previous frame, in degrees from 0 to 360, used to tell the drag
	/// direction.
	/// </summary>
	private float _oldAngle;

	public override void Init(ProcessSharedData data)
	{
		base.Init(data);
		_cameraController = _data.fpController.playerComponents.PlayerCameraController;

		_axisDeltaRotateX = VirtualInputController.RegisterVirtualAxis(new VirtualInputAxis(VirtualInputAxes.CAMERA_ROTATE_X));
		_axisDeltaZoom = VirtualInputController.RegisterVirtualAxis(new VirtualInputAxis(VirtualInputAxes.CAMERA_ZOOM));
	}

	public override void Update()
	{
		UpdateCameraRotation();
		UpdateCameraZoom();
		UpdateCamera();
	}

	private void UpdateCamera()
	{
		if(_data.isInputBlockProcess)
			return;

		_cameraController.Rotation(0f, -_data.camRotation.x);
		_cameraController.Zoom(_data.camRotation.y);
	}

	private void UpdateCameraRotation()
	{
		Vector3 playerScreenPosition = _data.fpController.playerComponents.PlayerCameraController.PlayerCamera.WorldToScreenPoint(_data.fpController.CachedTransform.position);
		playerScreenPosition.z = 0f;
		playerScreenPosition *= _data.screenAspect;
		playerScreenPosition -= _data.centerScreen;
		_data.playerScreenPosition = playerScreenPosition;

		Vector3 mouseScreenPosition = _axisDeltaRotateX.Position;
		mouseScreenPosition *= _data.screenAspect;
		mouseScreenPosition -= _data.centerScreen;

		Vector3 pointerOffset = mouseScreenPosition - playerScreenPosition;

		float angle = Mathf.Atan2(pointerOffset.x, pointerOffset.y) * Mathf.Rad2Deg + 180.0f;

		float sign;

		// Across the 0/360 seam the raw difference has the wrong sign: a move from 350 to 10 is a
		// small forward step, not -340, so these two cases pick the sign explicitly.
		if(angle < 90 && _oldAngle > 270)
		{
			sign = 1;
		}
		else if(angle > 270 && _oldAngle < 90)
		{
			sign = -1;
		}
		else
		{
			sign = Mathf.Sign(angle - _oldAngle);
		}

		_oldAngle = angle;

		// The magnitude comes from the pointer's movement this frame; the angle supplies only the
		// direction.
		_data.camRotation.x = _axisDeltaRotateX.DeltaPosition.magnitude * sign;
	}

	private void UpdateCameraZoom()
	{
		_data.camRotation.y = -_axisDeltaZoom.AxisValue;
	}
}
