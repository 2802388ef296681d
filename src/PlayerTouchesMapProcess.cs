/*
 * Turns taps on the map into actions. A ray from the release point is cast against the map,
 * creature and trainer layers. A hit object with a MapGamePoint handles the tap; otherwise a tap
 * marker is shown at the first hit. Mouse button 0 uses the mouse position and button 1 uses the
 * second touch. Each has its own flag that cancels the tap if a window is open at press, if input
 * is blocked outside the tutorial, or if the camera is dragged past touchSensivity before release.
 */
using engine.unity;
using UnityEngine;
using System.Linq;


public sealed class PlayerTouchesMapProcess : BaseProcess
{
	private PlayerCameraController _cameraController;

	/// <summary>
	/// Cancel flag for the tap: set at press, raised during the press by a drag and checked at
	/// release.
	/// </summary>
	private bool _isDown;
	private bool _cantTouchThis;

	private bool _isDown2;
	private bool _cantTouchThis2;

	public override void Init(ProcessSharedData data)
	{
		base.Init(data);

		_cameraController = _data.fpController.playerComponents.PlayerCameraController;
	}

	public override void Update()
	{
		if(!_cantTouchThis)
		{
			// Once set, the flag stays set until the next press; checking every frame catches any
			// drag during the press.
			_cantTouchThis = Mathf.Abs(_data.camRotation.x) > _data.touchSensivity;
		}
		if(!_cantTouchThis2)
		{
			_cantTouchThis2 = Mathf.Abs(_data.camRotation.x) > _data.touchSensivity;
		}

		CheckPokemonCollision();
		CheckPokemonCollisionSecondTouch();
	}

	private void CheckPokemonCollision()
	{
		if(Input.GetMouseButtonDown(0))
		{
			_cantTouchThis = engine.unity.WindowController.Get.ActiveWindow != null;

			if(_data.isInputBlockProcess)
			{
				// Blocked input cancels the tap unless the tutorial block flag is set.
				if(!_data.isInputBlockByTutorial)
				{
					_cantTouchThis = true;
				}
			}

			_isDown = true;
		}

		if(Input.GetMouseButtonUp(0))
		{
			_isDown = false;

			if(_cantTouchThis)
				return;

			if(!MapScreen.Get.IsActive)
				return;

			if(CatchScreen.Get.IsActive)
				return;

			if(engine.unity.WindowController.Get.ActiveWindow != null)
				return;

			if(UICamera.selectedObject != null)
				return;

			// In joystick mode, a release over the joystick area belongs to the joystick, not the
			// map.
			if(_data.currentTypeMoving == ProcessSharedData.TypeMoving.Joystick 
			   && UIMap.Get != null 
			   && UIMap.Get.joystickController.CheckMousePositionInJoystickArea(Input.mousePosition))
			{
				return;
			}

			Ray rayMouseToMap = _cameraController.PlayerCamera.ScreenPointToRay(Input.mousePosition);
			// Each layer name gives a layer index that becomes one bit of the mask.
			LayerMask mask = (1 << LayerMask.NameToLayer("Quad")) | (1 << LayerMask.NameToLayer("Pokemon")) | (1 << LayerMask.NameToLayer("Trainer"));
			RaycastHit[] hits = Physics.RaycastAll(rayMouseToMap, 100000f, mask);

			// The first hit with a MapGamePoint handles the tap, and then the marker is not shown.
			for(int i = 0; i < hits.Count(); i++)
			{
				if(hits[i].collider.gameObject.GetComponent<MapGamePoint>() != null)
				{
					hits[i].collider.gameObject.GetComponent<MapGamePoint>().OnClickPointProcess();
					return;
				}
			}

			if(hits != null && hits.Count() > 0)
			{
				// The marker is detached from its parent and moved to the Player layer the first
				// time; later taps only move it.
				if(_data.fpController.playerComponents.tapPoint.transform.parent != null)
				{
					_data.fpController.playerComponents.tapPoint.transform.parent = null;
					NGUITools.SetChildLayer(_data.fpController.playerComponents.tapPoint.transform, LayerMask.NameToLayer("Player"));
				}
				
				Vector3 endPositionTarget = hits[0].point;
				// A fixed height of 1.1 keeps the marker at the same level wherever the ray hit.
				endPositionTarget.y = 1.1f;
				
				_data.fpController.playerComponents.tapPoint.SetActive(true);
				_data.fpController.playerComponents.tapPoint.transform.position = endPositionTarget;
				_data.fpController.playerComponents.tapPoint.GetComponent<ParticleSystem>().Play();
			}
		}
	}

	private void CheckPokemonCollisionSecondTouch()
	{
		if(Input.GetMouseButtonDown(1))
		{
			_cantTouchThis2 = engine.unity.WindowController.Get.ActiveWindow != null;
			if(_data.isInputBlockProcess)
			{
				if(!_data.isInputBlockByTutorial)
				{
					_cantTouchThis2 = true;
				}
			}
			
			_isDown2 = true;
		}
		
		if(Input.GetMouseButtonUp(1))
		{
			_isDown2 = false;
			
			if(_cantTouchThis2)
				return;
			
			if(!MapScreen.Get.IsActive)
				return;
			
			if(CatchScreen.Get.IsActive)
				return;
			
			if(engine.unity.WindowController.Get.ActiveWindow != null)
				return;
			
			if(UICamera.selectedObject != null)
				return;
			
			// The release position comes from the second touch rather than from the mouse
			// position.
			Ray rayMouseToMap = _cameraController.PlayerCamera.ScreenPointToRay(Input.touches[1].position);
			LayerMask mask = (1 << LayerMask.NameToLayer("Quad")) | (1 << LayerMask.NameToLayer("Pokemon")) | (1 << LayerMask.NameToLayer("Trainer"));
			RaycastHit[] hits = Physics.RaycastAll(rayMouseToMap, 100000f, mask);
			
			for(int i = 0; i < hits.Count(); i++)
			{
				if(hits[i].collider.gameObject.GetComponent<MapGamePoint>() != null)
				{
					hits[i].collider.gameObject.GetComponent<MapGamePoint>().OnClickPointProcess();
					return;
				}
			}
			
			if(hits != null && hits.Count() > 0)
			{
				if(_data.fpController.playerComponents.tapPoint.transform.parent != null)
				{
					_data.fpController.playerComponents.tapPoint.transform.parent = null;
					NGUITools.SetChildLayer(_data.fpController.playerComponents.tapPoint.transform, LayerMask.NameToLayer("Player"));
				}
				
				Vector3 endPositionTarget = hits[0].point;
				endPositionTarget.y = 1.1f;
				
				_data.fpController.playerComponents.tapPoint.SetActive(true);
				_data.fpController.playerComponents.tapPoint.transform.position = endPositionTarget;
				_data.fpController.playerComponents.tapPoint.GetComponent<ParticleSystem>().Play();
			}
		}
	}
}
