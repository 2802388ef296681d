/*
 * Eases the run animation speed toward 0 when the shared moving state is Stay and toward 1 when it
 * is Moving. It drives the player's animator in joystick mode and the double's animator otherwise.
 */
using UnityEngine;
using engine.input;

public sealed class PlayerAnimationProcess : BaseProcess
{
	private float _needSpeedAnimation;
	private float _currentSpeedAnimation;

	public override void Init(ProcessSharedData data)
	{
		base.Init(data);

		_data.OnChangeMovingState += OnUpdateMovingState;
	}

	public override void Update()
	{
		UpdateAnimation();
	}

	public void UpdateAnimation()
	{
		// A factor of ten times the frame time closes about a sixth of the gap per frame at 60
		// fps.
		_currentSpeedAnimation = Mathf.Lerp(_currentSpeedAnimation, _needSpeedAnimation, Time.deltaTime * 10f);
		
		if(_data.currentTypeMoving == ProcessSharedData.TypeMoving.Joystick)
		{
			_data.fpController.playerComponents.AnimatorController.SetSpeedRunMoving(_currentSpeedAnimation);
		}
		else
		{
			_data.fpController.playerComponents.AnimatorController.AtsralDoubleContentController.SetSpeedRunMoving(_currentSpeedAnimation);
		}
	}

	private void OnUpdateMovingState(ProcessSharedData.MovingState state)
	{
		_needSpeedAnimation = state == ProcessSharedData.MovingState.Stay ? 0f : 1f;
	}
}
