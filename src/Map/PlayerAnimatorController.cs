using UnityEngine;

/// <summary>
/// The player's model and its astral double, a copy left to walk by GPS while the player is steered.
/// </summary>
public sealed class PlayerAnimatorController : MonoBehaviour
{
	/// <summary>
	/// The player's own model.
	/// </summary>
	public AtsralDoubleContentController content;

	private AtsralDoubleContentController _double;

	public Transform AtsralDouble
	{
		get { return _double != null ? _double.transform : null; }
	}

	/// <summary>
	/// The model that walks by GPS: the double while it is out, otherwise the player's own.
	/// </summary>
	public AtsralDoubleContentController AtsralDoubleContentController
	{
		get { return _double != null ? _double : content; }
	}

	void Awake()
	{
		if (content == null)
			content = MapObjects.Child(transform, "content").AddComponent<AtsralDoubleContentController>();
	}

	public void SetSpeedRunMoving(float speed)
	{
		content.SetSpeedRunMoving(speed);
	}

	/// <summary>
	/// Leaves a copy of the player's model where the player stands.
	/// </summary>
	public void CreateAtsralDoube()
	{
		if (_double != null)
			return;

		GameObject copy = Instantiate<GameObject>(content.gameObject, transform.position, transform.rotation);
		copy.name = "AtsralDouble";
		_double = copy.GetComponent<AtsralDoubleContentController>();
	}

	public void DestroyAtsralDouble()
	{
		if (_double == null)
			return;

		Destroy(_double.gameObject);
		_double = null;
	}
}

/// <summary>
/// A walking model (the player's or its double's) and how fast it runs: 0 standing, 1 running.
/// </summary>
public sealed class AtsralDoubleContentController : MonoBehaviour
{
	public float SpeedRunMoving { get; private set; }

	public void SetSpeedRunMoving(float speed)
	{
		SpeedRunMoving = Mathf.Clamp01(speed);
	}
}
