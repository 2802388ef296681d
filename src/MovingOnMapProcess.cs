/*
 * Moves the player on the map, either directly from joystick axes or by playing back GPS fixes as
 * timed straight-line segments. Each location change from rawMovement is queued as a segment that
 * starts where the previous one ends. The per-frame update interpolates along the current segment,
 * takes the next one when it expires and reports Stay or Moving through the shared data. Map
 * position reports to the ASM controller are throttled to one per second, and short GPS steps are
 * summed into walked distance.
 */
using engine.unity;
using engine.integrations;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using ActionStreetMap.Core;

public sealed class MovingOnMapProcess : BaseProcess
{
	/// <summary>
	/// One queued move: start and end positions in map space, the direction used for facing, and
	/// the time window over which the move is interpolated.
	/// </summary>
	private class MovingDataStruct
	{
		public float StartMovingTime;
		public float EndMovingTime;

		public Vector3 OldPositionPlayerOnMap = Vector3.zero;
		public Vector3 NewPositionPlayerOnMap = Vector3.zero;
		public Vector3 DirectionPlayerMoving = Vector3.zero;
	}

	private Queue<MovingDataStruct> _queueMovingData = new Queue<MovingDataStruct>();
	private MovingDataStruct _currentMovingData;

	private ASMController _asmController;
	private PlayerCameraController _cameraController;

	/// <summary>
	/// Earliest Time.time at which the next map position report may be sent.
	/// </summary>
	private float _nextTimeUpdateASMCoord;

	/// <summary>
	/// The step sizes from the last location callback; they decide whether the step counts as
	/// walking.
	/// </summary>
	private float _diffTime;
	private float _diffMeters;
	/// <summary>
	/// Walked distance not yet credited to the user.
	/// </summary>
	private float _sumMeters;

	public override void Init(ProcessSharedData data)
	{
		base.Init(data);

		_cameraController = _data.fpController.playerComponents.PlayerCameraController;

		_data.rawMovement.CallbackChangeLocation += UpdateMovingPointFromGPS;
	}

	public override void Update()
	{
		switch(_data.currentTypeMoving)
		{
			case ProcessSharedData.TypeMoving.Joystick:
			{
				UpdatePlayerMovingFromInput();
				UpdatePlayerMovingFromGPS();
				break;
			}
			default:
			{
				UpdatePlayerMovingFromGPS();
				break;
			}
		}
	}

	/// <summary>
	/// The axis vector is turned into a rotation relative to the camera's flattened forward, so
	/// pushing up moves along the camera's view. The target lies one flattened-forward step ahead,
	/// and the player lerps part of the way there each frame.
	/// </summary>
	private void UpdatePlayerMovingFromInput()
	{
		Vector3 m_Forward = _cameraController.CameraTransform.forward;
		m_Forward.y = 0f;
		
		Vector3 m_nextPositionPlayer = Vector3.zero;
		Vector3 endVectorDirection = new Vector3((float)_data.rawMovement.LongitudeFromInput, 0f, (float)_data.rawMovement.LatitudeFromInput);

		Quaternion quaternionDirectionMoving = Quaternion.identity;
		
		// With both axes at zero the step stays zero, so the player turns toward the camera's
		// forward and the animation speed is 0.
		if (endVectorDirection.x != 0f || endVectorDirection.z != 0f)
		{
			quaternionDirectionMoving = Quaternion.LookRotation(endVectorDirection);
			m_nextPositionPlayer = m_Forward;
		}
		
		m_nextPositionPlayer = quaternionDirectionMoving * m_nextPositionPlayer;
		Quaternion endNextDirectionPLayer = Quaternion.LookRotation(m_Forward);
		float speedForAnimation = 0f;
		
		if (m_nextPositionPlayer != Vector3.zero)
		{
			endNextDirectionPLayer = Quaternion.LookRotation(m_nextPositionPlayer);
			speedForAnimation = 1f;
		}
		
		_data.fpController.playerComponents.AnimatorController.SetSpeedRunMoving(speedForAnimation);
		m_nextPositionPlayer += _data.fpController.CachedTransform.position;
		
		// A lerp factor of 20 times the frame time closes about a third of the remaining offset
		// per frame at 60 fps.
		_data.fpController.CachedTransform.position = Vector3.Lerp(_data.fpController.CachedTransform.position, m_nextPositionPlayer,Time.smoothDeltaTime * 20f);
		_data.fpController.CachedTransform.rotation = Quaternion.Lerp(_data.fpController.CachedTransform.rotation, endNextDirectionPLayer,Time.smoothDeltaTime * 5f);
		
		// The first joystick update fixes the map start position; the GPS path instead sets it
		// from the first fix.
		if (_asmController == null)
		{
			_asmController = ASMController.Get;
			_asmController.SetFixedStartMapPosition();
		}

		ASMUpdateMoving( _data.fpController.CachedTransform.position );
	}

	/// <summary>
	/// Called by rawMovement on each location change, with the step in metres and in seconds.
	/// </summary>
	private void UpdateMovingPointFromGPS(float diffMeters, float diffTime)
	{
		GeoCoordinate newPositionPlayerOnMap = new GeoCoordinate(_data.rawMovement.Latitude, _data.rawMovement.Longitude);
		
		if (_asmController == null)
		{
			_asmController = ASMController.Get;
			// If the ASM controller is not available yet, this fix is dropped and the next one
			// tries again.
			if (_asmController == null)
				return;
			
			_asmController.SetStartMapPosition(newPositionPlayerOnMap);
		}
		
		MapPoint nextPositionPlayerOnMap = _asmController.GetMapByGeoPosition(newPositionPlayerOnMap);
		Vector3 oldPositionPlayerOnMap = _data.PlayerTransformForGPS.position;
		float startMovingTime = Time.time;
		
		// A new segment starts where the last queued (or else the current) one ends, not where the
		// player is now.
		MovingDataStruct lastMovingData = _queueMovingData.Count != 0 ? _queueMovingData.Last() : _currentMovingData;
		if (lastMovingData != null)
		{
			oldPositionPlayerOnMap = lastMovingData.NewPositionPlayerOnMap;
			startMovingTime = lastMovingData.EndMovingTime;
		}
		
		// Keeps the previous height; map X and Y become world x and z.
		Vector3 positionPlayerTarget = new Vector3(nextPositionPlayerOnMap.X, oldPositionPlayerOnMap.y,nextPositionPlayerOnMap.Y);
		Vector3 directionPlayerMove = positionPlayerTarget - oldPositionPlayerOnMap;
		
		float distance = directionPlayerMove.magnitude;
		// The duration is capped at half the distance, so playback runs at 2 units per second or
		// faster. For example, a 10-unit step with TimeMovingSec 8 plays over 5 seconds.
		float movingTime = Mathf.Min(_data.rawMovement.TimeMovingSec, distance / 2f);
		
		_queueMovingData.Enqueue(new MovingDataStruct { OldPositionPlayerOnMap = oldPositionPlayerOnMap, NewPositionPlayerOnMap = positionPlayerTarget, DirectionPlayerMoving = directionPlayerMove, StartMovingTime = startMovingTime, EndMovingTime = startMovingTime + movingTime});
		
		_diffTime = diffTime;
		_diffMeters = diffMeters;
		
		UpdateGPSPathForMobile();
		ASMUpdateMoving(nextPositionPlayerOnMap);
	}

	private void UpdateGPSPathForMobile()
	{
		// Steps longer than 8 metres, or more than 3 seconds apart, are not counted as walking.
		if (_diffMeters > 8f || _diffTime > 3f)
			return;
		
		_sumMeters += _diffMeters;
		
		// Credit is given in whole hundreds and the sum then restarts at zero: 140 metres credits
		// 100.
		if (_sumMeters > 100f)
		{
			UserController.Get.AddMetersWalked((int)(_sumMeters / 100f) * 100);
			IntegrationsManager.Get.SendEvent(IntegrationPersWalkedEvent.Get);
			_sumMeters = 0f;
		}
	}

	private void UpdatePlayerMovingFromGPS()
	{
		// Nothing moves until the first map load finishes, and nothing moves while input is
		// blocked.
		if(_data.isBlockAsmUpdateMapByFirstLoading || _data.isInputBlockProcess)
			return;
		
		UpdatePlayerOnMapMoving();
	}

	private void UpdatePlayerOnMapMoving()
	{
		if (_asmController == null)
			return;
		
		Transform playerTransform = _data.PlayerTransformForGPS;
		Quaternion endDirectionPlayer = Quaternion.Euler(playerTransform.eulerAngles.x, _data.compassHeading, playerTransform.eulerAngles.z);
		
		if (_currentMovingData != null)
		{
			// A segment with zero duration jumps straight to its end.
			float lerpValueMoving = 1f;
			float movingDuration = _currentMovingData.EndMovingTime - _currentMovingData.StartMovingTime;
			
			if (movingDuration > 0f)
			{
				// With a start of 10 s, an end of 14 s and a current time of 12 s the value is
				// 0.5, halfway. The clamp at 1 keeps a late frame from overshooting.
				lerpValueMoving = Math.Min(1,(Time.time - _currentMovingData.StartMovingTime) / movingDuration);
			}
			
			playerTransform.position = Vector3.Lerp(_currentMovingData.OldPositionPlayerOnMap,_currentMovingData.NewPositionPlayerOnMap,lerpValueMoving);
			// While a segment is playing, the player faces along it. With no segment, the compass
			// heading sets the yaw and the current pitch and roll are kept.
			endDirectionPlayer = Quaternion.LookRotation(_currentMovingData.DirectionPlayerMoving);
		}
		
		playerTransform.rotation = Quaternion.Lerp(playerTransform.rotation, endDirectionPlayer, Time.smoothDeltaTime);
		UpdateMovingState();
	}

	private void UpdateMovingState()
	{
		// Expiry is checked after positioning, so an expired segment's last frame lands on its
		// endpoint before the next one is taken.
		if (_currentMovingData != null && Time.time >= _currentMovingData.EndMovingTime)
		{
			_currentMovingData = null;
		}
		if (_currentMovingData == null && _queueMovingData.Count != 0)
		{
			_currentMovingData = _queueMovingData.Dequeue();
		}
		
		// The change callback fires only on a transition, not every frame.
		if (_currentMovingData == null && _data.currentMovingState != ProcessSharedData.MovingState.Stay)
		{
			_data.currentMovingState = ProcessSharedData.MovingState.Stay;
			_data.OnChangeMovingState(_data.currentMovingState);
		}
		else if(_currentMovingData != null && _data.currentMovingState != ProcessSharedData.MovingState.Moving)
		{
			_data.currentMovingState = ProcessSharedData.MovingState.Moving;
			_data.OnChangeMovingState(_data.currentMovingState);
		}
	}

	private void ASMUpdateMoving(Vector3 playerMapPosition)
	{
		ASMUpdateMoving(new MapPoint(playerMapPosition.x, playerMapPosition.z));
	}

	private void ASMUpdateMoving(MapPoint playerMapPosition)
	{
		// Reports are limited to one per second; calls in between are dropped, not deferred.
		if (Time.time < _nextTimeUpdateASMCoord)
			return;
		
		_nextTimeUpdateASMCoord = Time.time + 1f;
		
		if (_asmController != null)
		{
			_asmController.OnMapPositionChanged(playerMapPosition);
		}
	}
}
