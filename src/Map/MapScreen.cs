using engine.unity;
using UnityEngine;

/// <summary>
/// The map: the street map around the player, the player and the map UI.
/// </summary>
[ScreenParams(BaseGameScreenType.MapScreen)]
public class MapScreen : BaseGameScreen
{
	private static MapScreen _instance;

	private GameObject _mapUI;

	public static MapScreen Get { get { return _instance ?? (_instance = new MapScreen()); } }

	public void Show()
	{
		if (IsActive) return;

		ScreenController.Get.ShowScreen(this);
	}

	public override void Init()
	{
		base.Init();

		if (ASMController.Get == null)
			new GameObject("ASMMap").AddComponent<ASMController>();

		MonoSingleton<MapUnitsController>.Get.MyPlayer.SetActive(true);
		_mapUI = ScreenController.Get.LoadUI("UIMap", true);
	}

	public override void Release()
	{
		GameObject.Destroy(_mapUI);
		_mapUI = null;
	}

	/// <summary>
	/// Shows or hides the map UI (a search for an enemy hides it).
	/// </summary>
	public void SetActiveUI(bool active)
	{
		if (_mapUI != null)
			_mapUI.SetActive(active);
	}
}
