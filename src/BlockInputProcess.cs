/*
 * Keeps the shared input-block flags in step with windows, screens, enemy portals, tutorial state
 * and the first map load. Init subscribes to each of these sources, and each one writes its own
 * flag through its handlers. The process does no per-frame work.
 */
using engine.unity;
using engine.events;

public sealed class BlockInputProcess : BaseProcess
{
    public override void Init(ProcessSharedData data)
	{
		base.Init(data);
		WindowController.Get.Subscribe(OnShowFirstWindow, WindowController.EventType.SHOW_FIRST_WINDOW);
		WindowController.Get.Subscribe(OnHideLastWindow, WindowController.EventType.HIDE_LAST_WINDOW);

		// Subscribes with screen type None; the handler then reads the active screen itself.
		BaseGameScreen.Subscribe(BaseGameScreenType.None, OnShowAnyScreen);
		MonoSingleton<MapUnitsController>.Get.Subscribe(MapUnitsController.EventType.ENEMY_PORTAL_APPEAR, OnAppearEnemyPortal);
		MonoSingleton<MapUnitsController>.Get.Subscribe(MapUnitsController.EventType.ENEMY_PORTAL_DISAPPEAR, OnDisappearEnemyPortal);

		DependSceneEvent<ChangeTutorialaStateEvent, ChangeTutorialaStateEventArgs>.GlobalSubscribe(OnChangeTutorialState, false);
		DependSceneEvent<ChangeMapLoadingStateEvent, ChangeMapLoadingStateEventArgs>.GlobalSubscribe(OnChangeMapLoadingState, false);
	}

	public override void Update()
	{
	}

	private void OnShowFirstWindow()
	{
		_data.isInputBlockByWindow = true;
	}

	private void OnHideLastWindow()
	{
		_data.isInputBlockByWindow = false;
	}

	private void OnAppearEnemyPortal(MapUnitsController.MapUnitsEventArgs args)
	{
		_data.isInputBlockByPortal = true;
	}

	private void OnDisappearEnemyPortal(MapUnitsController.MapUnitsEventArgs args)
	{
		_data.isInputBlockByPortal = false;
	}

	private void OnShowAnyScreen()
	{
		// The flag stays true when the active screen is not a BaseGameScreen. Screen types
		// numbered 100 and above block input and lower ones unblock it, so type 100 blocks and
		// type 99 does not.
		_data.isInputBlockByScreen = true;

		BaseGameScreen screen = ScreenController.Get.ActiveScreen as BaseGameScreen;
		if (screen != null)
		{
			if ((int)screen.ScreenType >= 100)
			{
				_data.isInputBlockByScreen = true;
			}
			else
			{
				_data.isInputBlockByScreen = false;
			}
		}
	}

	private void OnChangeTutorialState(ChangeTutorialaStateEventArgs args)
	{
		_data.isInputBlockByTutorial = args.isBlockInput;
	}

	private void OnChangeMapLoadingState(ChangeMapLoadingStateEventArgs args)
	{
		// Only the end of loading matters. The handler unsubscribes after the first end, so the
		// flag is cleared once and later loads leave it alone.
		if (args.isStart)
			return;

		DependSceneEvent<ChangeMapLoadingStateEvent, ChangeMapLoadingStateEventArgs>.GlobalUnsubscribe(OnChangeMapLoadingState);
		_data.isBlockAsmUpdateMapByFirstLoading = false;
	}
}
