using UnityEngine;

/// <summary>
/// The place names over the map; windows that cover the map hide them.
/// </summary>
public sealed class UIMapNamesController : MonoBehaviour
{
	private static UIMapNamesController _instance;

	void Awake()
	{
		_instance = this;
	}

	void OnDestroy()
	{
		if (_instance == this)
			_instance = null;
	}

	public static void Hide(bool saveState)
	{
		if (_instance != null)
			_instance.gameObject.SetActive(false);
	}

	public static void Show()
	{
		if (_instance != null)
			_instance.gameObject.SetActive(true);
	}
}
