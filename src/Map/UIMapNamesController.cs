using UnityEngine;

/// <summary>
/// The place names over the map; windows that cover the map hide them.
/// </summary>
public sealed class UIMapNamesController : MonoBehaviour
{
	private static UIMapNamesController _instance;
	/// <summary>
	/// Kept hidden for map UIs loaded later too, until Show.
	/// </summary>
	private static bool _isHiddenSaved;

	void Awake()
	{
		_instance = this;
		gameObject.SetActive(!_isHiddenSaved);
	}

	void OnDestroy()
	{
		if (_instance == this)
			_instance = null;
	}

	/// <summary>
	/// Hides the names; with saveState they also stay hidden on a map UI loaded before Show.
	/// </summary>
	public static void Hide(bool saveState)
	{
		_isHiddenSaved = saveState;
		if (_instance != null)
			_instance.gameObject.SetActive(false);
	}

	public static void Show()
	{
		_isHiddenSaved = false;
		if (_instance != null)
			_instance.gameObject.SetActive(true);
	}
}
