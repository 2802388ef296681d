/*
 * Switches the player into joystick movement through a spawned double for as long as this process
 * lives, then animates back and restores GPS movement when it is torn down. Init creates the
 * double and points the shared GPS-follow transform at it. Destroy reverses that after a
 * two-second tween of the player to the double's pose, unless the application is quitting.
 */
using engine.unity;
using engine.events;
using UnityEngine;
using DG.Tweening;

public sealed class AtsralDoubleConsumableProcess : BaseProcess
{
	/// <summary>
	/// Set by the quit event, so that Destroy skips the tween and the state restore while the
	/// application shuts down.
	/// </summary>
	private bool appClosed = false;

	public override void Init(ProcessSharedData data)
	{
		base.Init(data);

		UITouchArea.updateOnlySingleTouche = true;

		StartAtsralDouble();
		_data.SetTypeMoving(ProcessSharedData.TypeMoving.Joystick);

		DependSceneEvent<ApplicationQuitUnityEvent>.GlobalSubscribe(OnApplicationQuit);
	}

	private void OnApplicationQuit()
	{
		appClosed = true;
	}

	public override void Destroy()
	{
		base.Destroy();
		DependSceneEvent<ApplicationQuitUnityEvent>.GlobalUnsubscribe(OnApplicationQuit);

		if(appClosed)
			return;

		_data.SetTypeMoving(ProcessSharedData.TypeMoving.GPS);

		// The move and the rotation both run for two seconds, but only the rotation tween's
		// completion runs the cleanup, so the double is destroyed once the player has reached its
		// pose.
		_data.fpController.CachedTransform.DOMove(_data.PlayerTransformForGPS.position, 2f).SetEase(Ease.InOutQuad);
		_data.fpController.CachedTransform.DORotate(_data.PlayerTransformForGPS.rotation.eulerAngles, 2f).OnComplete(
			delegate
			{
				StopAtsralDouble();
				
				// If the map screen is not active, the map update waits for the screen's next
				// show; OnUpdateASMMap unsubscribes itself, so it runs once.
				if(MapScreen.Get.IsActive)
				{
					OnUpdateASMMap();
				}
				else
				{
					BaseGameScreen.Subscribe(BaseGameScreenType.MapScreen, OnUpdateASMMap);
				}
				
				UITouchArea.updateOnlySingleTouche = false;
				_data.OnAtsralDoubleComplete();
			}
		);
	}

	public override void Update()
	{
	}

	private void StartAtsralDouble()
	{
		_data.fpController.playerComponents.AnimatorController.CreateAtsralDoube();
		_data.PlayerTransformForGPS = _data.fpController.playerComponents.AnimatorController.AtsralDouble;
	}
	
	private void StopAtsralDouble()
	{
		_data.fpController.playerComponents.AnimatorController.DestroyAtsralDouble();
		_data.PlayerTransformForGPS = _data.fpController.CachedTransform;
	}

	private void OnUpdateASMMap()
	{
		BaseGameScreen.Unsubscribe(BaseGameScreenType.MapScreen, OnUpdateASMMap);
		
		Vector3 pos = _data.fpController.CachedTransform.position;
		// Tiles are flagged for reload before the position is reported; the player's x and z
		// become the map point.
		TileManager.IsNeedReloadTiles = true;
		ASMController.Get.OnMapPositionChanged(new ActionStreetMap.Core.MapPoint(pos.x, pos.z));
	}
}
