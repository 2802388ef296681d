/// <summary>
/// One step of the player's map logic, run each frame by PlayerControlController over the shared data.
/// </summary>
public abstract class BaseProcess
{
	protected ProcessSharedData _data;

	public virtual void Init(ProcessSharedData data)
	{
		_data = data;
	}

	public abstract void Update();

	/// <summary>
	/// Called when the process is removed or the player goes; processes holding services release them here.
	/// </summary>
	public virtual void Destroy()
	{
	}
}
