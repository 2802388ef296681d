using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the player's map processes, in order, over one ProcessSharedData each frame.
/// </summary>
public sealed class PlayerControlController : MonoBehaviour
{
	/// <summary>
	/// Heading the compass process reads in the editor instead of the device compass.
	/// </summary>
	public float compassHeading;
	/// <summary>
	/// The camera follows the compass until the player turns it by hand.
	/// </summary>
	public bool autoRotate = true;

	[HideInInspector]
	public PlayerComponents playerComponents;

	private readonly List<BaseProcess> _processes = new List<BaseProcess>();
	private AtsralDoubleConsumableProcess _atsralDoubleProcess;

	public Transform CachedTransform { get; private set; }
	public ProcessSharedData SharedData { get; private set; }

	void Awake()
	{
		CachedTransform = transform;
		playerComponents = GetComponent<PlayerComponents>();
		SharedData = new ProcessSharedData(this);
	}

	void Start()
	{
		// Camera input runs before the compass, which reads this frame's manual turn, and before the
		// taps, which read it to tell a drag from a tap.
		AddProcess(new BlockInputProcess());
		AddProcess(new GPSInputProcess());
		AddProcess(new CameraInputProcess());
		AddProcess(new CompassInputProcess());
		AddProcess(new MovingOnMapProcess());
		AddProcess(new PlayerAnimationProcess());
		AddProcess(new PlayerTouchesMapProcess());
	}

	void Update()
	{
		for (int i = 0; i < _processes.Count; i++)
		{
			_processes[i].Update();
		}

		if (SharedData.autoRotate && !SharedData.isInputBlockProcess)
		{
			playerComponents.PlayerCameraController.SetYaw(SharedData.compassHeading);
		}
	}

	void OnDestroy()
	{
		// The double's process would ease a player that is gone back to it, so it is only dropped.
		foreach (BaseProcess process in _processes)
		{
			if (process != _atsralDoubleProcess)
				process.Destroy();
		}
		_processes.Clear();
	}

	/// <summary>
	/// Adds the astral double process (joystick mode, the double walks by GPS) or destroys it.
	/// </summary>
	public void SetActiveConsumableAtsralDouble(bool active)
	{
		if (active == (_atsralDoubleProcess != null))
			return;

		if (active)
		{
			_atsralDoubleProcess = new AtsralDoubleConsumableProcess();
			AddProcess(_atsralDoubleProcess);
		}
		else
		{
			_processes.Remove(_atsralDoubleProcess);
			_atsralDoubleProcess.Destroy();
			_atsralDoubleProcess = null;
		}
	}

	private void AddProcess(BaseProcess process)
	{
		process.Init(SharedData);
		_processes.Add(process);
	}
}
