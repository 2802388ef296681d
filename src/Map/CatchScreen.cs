using engine.unity;
using UnityEngine;

/// <summary>
/// Catching a creature tapped on the map. The catch UI's throw is not part of this code, so the
/// creature is caught as the screen opens; the catch result's OK returns to the map screen.
/// </summary>
[ScreenParams(BaseGameScreenType.CatchScreen)]
public class CatchScreen : BaseGameScreen
{
	private static CatchScreen _instance;

	private GameObject _catchUI;
	private PixelMonPoint _point;

	public static CatchScreen Get { get { return _instance ?? (_instance = new CatchScreen()); } }

	public void Show(PixelMonPoint point)
	{
		if (IsActive) return;

		_point = point;
		ScreenController.Get.ShowScreen(this);
	}

	public override void Init()
	{
		base.Init();

		_catchUI = ScreenController.Get.LoadUI("UICatch", true);
		Catch();
	}

	public override void Release()
	{
		GameObject.Destroy(_catchUI);
		_catchUI = null;
	}

	/// <summary>
	/// The user gets one copy of the creature (its artikul id is its id) and the catch's essential,
	/// and the point leaves the map.
	/// </summary>
	private void Catch()
	{
		int pokemonId = _point.pixelMonData.id;
		int essential = SettingsController.Get.CatchEssential;
		UserArtikulController.Get.AddUserArtikulByArtikulId(pokemonId, 1);
		UserController.Get.AddMoney(MoneyType.ESSENTIAL, essential);
		UserController.Get.AddPokemonCaught();
		_point.DestroyMapGamePoint();
		_point = null;

		CatchResultWindow.Show(new CatchResultWindowParameters { PokemonId = pokemonId, essentialCount = essential });
	}
}
