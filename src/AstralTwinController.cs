/*
 * Manages the astral twin consumable for the local player. StartAstralTwin spends one item,
 * switches the twin on in the player's control controller and counts the item's lifeTime down once
 * per second. RemoveAstralTwin switches the twin off when the timer runs out. The active flag is
 * cleared only when the player controller's shared data reports the twin complete. Start and
 * removal are announced through a static event dispatcher.
 */
using engine.events;
using UnityEngine;

using System;
using engine.unity;
using engine.helpers;

public sealed class AstralTwinController {
	private static AstralTwinController _instance = null;
	
	public double astralTwinTimer;
	public bool isAstralTwinActive;

	private PlayerControlController _playerController;

	/// <summary>
	/// First access needs MyPlayer to exist; otherwise the constructor throws and _instance stays
	/// null. Get makes a new one for the new player once a scene reload has destroyed the old.
	/// </summary>
	private AstralTwinController() {
		isAstralTwinActive = false;
		_playerController = MonoSingleton<MapUnitsController>.Get.MyPlayer.GetComponent<PlayerComponents>().playerControlController;
		_playerController.SharedData.OnAtsralDoubleComplete += OnAtsralDoubleComplete;
	}

	#region Dispatcher
	public enum EventType {
		START_ASTRAL_TWIN,
		REMOVE_ASTRAL_TWIN
	}

	public class EventData {
	}

	public static AstralTwinController Get {
		// A cached instance is reused only while its player controller is non-null; otherwise a
		// new one is built and subscribed to the current player.
		get { return _instance != null && _instance._playerController != null ? _instance : (_instance = new AstralTwinController()); }
	}

	private static readonly BaseEvent<EventData> Dispatcher = new BaseEvent<EventData>();

	public static void Dispatch<EventType>(EventType evnt, EventData arg = null) {
		Dispatcher.Dispatch<EventType>(arg, evnt);
	}

	public static void Subscribe<EventType>(EventType eventType, Action<EventData> action) {
		// Subscribing the same action twice to an event is a no-op, and unsubscribing an absent
		// action returns early.
		if (Dispatcher.Contains<EventType>(action, eventType)) {
			return;
		}

		Dispatcher.Subscribe<EventType>(action, eventType);
	}

	public static void Unsubscribe<EventType>(EventType eventType, Action<EventData> action) {
		if (!Dispatcher.Contains<EventType>(action, eventType)) {
			return;
		}

		Dispatcher.Unsubscribe<EventType>(action, eventType);
	}
	#endregion

	public bool StartAstralTwin() {
		var astralTwinConsumable = ArtikulController.Get.GetAstralTwinConsumableData();
		// The stock check comes before the active check, so with no items left the shop opens even
		// while a twin is running.
		if(UserArtikulController.Get.GetUserArtikulCount(astralTwinConsumable.id) <= 0) {
			ShopWindow.Show(ShopItemsBlockType.ASTRAL_TWIN);
			return false;
		}

		if (isAstralTwinActive) return false;

		var dataNotify = new NotifyData();
		dataNotify.type = NotifyType.ASTRAL;
		dataNotify.text = LocalizationManager.GetTranslate("ui.notify.astral_twin_start");
		NotifyController.Get.Push(dataNotify);

		UserArtikulController.Get.AddUserArtikulByArtikulId(astralTwinConsumable.id, -1);

		_playerController.SetActiveConsumableAtsralDouble(true);
        if (UIMap.Get != null) {
            UIMap.Get.UpdateControl();
        }
        // Example: lifeTime 5 gives five one-second ticks, and the fifth brings the timer to 0 and
        // removes the twin. A lifeTime of 0 still waits for one tick, reaching -1, which Update
        // clamps to 0.
        astralTwinTimer = astralTwinConsumable.lifeTime;
		MainUpdateOneSecond.GlobalSubscribe(Update, false);
		isAstralTwinActive = true;

		Dispatch(EventType.START_ASTRAL_TWIN);

		return true;
	}

	void OnAtsralDoubleComplete() {
		isAstralTwinActive = false;

		Dispatch(EventType.REMOVE_ASTRAL_TWIN);

		TutorialView.Dispatch(TutorialView.EventType.CLICK);
		UserController.Get.SaveAstralTwinComplete();
	}

	public void RemoveAstralTwin() {
		_playerController.SetActiveConsumableAtsralDouble(false);
        if (UIMap.Get != null) {
            UIMap.Get.UpdateControl();
        }

        MainUpdateOneSecond.GlobalUnsubscribe(Update);

		var screen = ScreenController.Get.ActiveScreen as BaseGameScreen;
		// The end notice is shown only on the map or character screen.
		if (screen != null && (screen.ScreenType == BaseGameScreenType.MapScreen || screen.ScreenType == BaseGameScreenType.PersScreen)) {
			var dataNotify = new NotifyData();
			dataNotify.type = NotifyType.ASTRAL;
			dataNotify.text = LocalizationManager.GetTranslate("ui.notify.astral_twin_end");
			NotifyController.Get.Push(dataNotify);
		}
	}

	void Update() {
		astralTwinTimer--;

		if (astralTwinTimer <= 0) {
			astralTwinTimer = 0;
			RemoveAstralTwin();
		}
	}
}
