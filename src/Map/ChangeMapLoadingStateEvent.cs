using engine.unity;

/// <summary>
/// Raised when the map starts and ends loading tiles.
/// </summary>
public class ChangeMapLoadingStateEvent : DependSceneEvent<ChangeMapLoadingStateEvent, ChangeMapLoadingStateEventArgs>
{
}

public class ChangeMapLoadingStateEventArgs
{
	public bool isStart;

	public ChangeMapLoadingStateEventArgs(bool isStart)
	{
		this.isStart = isStart;
	}
}
