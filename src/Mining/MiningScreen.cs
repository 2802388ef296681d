using engine.unity;
using UnityEngine;

/// <summary>
/// Mining a gold bar tapped on the map: the mining UI (UIGoldBar) shows the point's game; leaving
/// the screen hides it.
/// </summary>
[ScreenParams(BaseGameScreenType.MiningScreen)]
public class MiningScreen : BaseGameScreen
{
	private static MiningScreen _instance;

	private GameObject _goldBarUI;
	private MiniGameData _miniGame;
	private MapGamePoint _point;

	public static MiningScreen Get { get { return _instance ?? (_instance = new MiningScreen()); } }

	public void Show(MiniGameData miniGame, MapGamePoint point)
	{
		if (IsActive) return;

		_miniGame = miniGame;
		_point = point;
		ScreenController.Get.ShowScreen(this);
	}

	public override void Init()
	{
		base.Init();

		_goldBarUI = ScreenController.Get.LoadUI("UIGoldBar", true);
		_goldBarUI.GetComponent<UIGoldBar>().OnShow(new UIGoldBarParameters { miniGame = _miniGame, mgp = _point });
	}

	public override void Release()
	{
		_goldBarUI.GetComponent<UIGoldBar>().OnHide();
		GameObject.Destroy(_goldBarUI);
		_goldBarUI = null;
	}
}
