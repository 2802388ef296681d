using UnityEngine;

/// <summary>
/// Example script showing how to activate or deactivate objects.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	/// <summary>
	/// Object that will be activated or deactivated.
	/// </summary>

	public GameObject target;

	/// <summary>
	/// Whether the referenced object will be activated or deactivated on click.
	/// </summary>

	public bool state = true;

	void OnClick ()
	{
		// A missing target is ignored; state true activates it and false deactivates it.
		if (target != null) NGUITools.SetActive(target, state);
	}
}
