using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using engine.data;
using engine.events;
using UnityEngine;

/// <summary>
/// The current user, saved as JSON under Application.persistentDataPath. With no save a fresh user
/// is made with the start kit of the settings data.
/// </summary>
public sealed class UserController
{
	public enum EventType
	{
		USER_MONEY_CHANGED,
		USER_NICK_CHANGED,
		USER_SKIN_CHANGED,
		USER_DECK_CHANGED,
	}

	public class EventData
	{
	}

	private static readonly BaseEvent<EventData> Dispatcher = new BaseEvent<EventData>();
	private static UserController _instance;
	private UserData _user;

	public static UserController Get { get { return _instance ?? (_instance = new UserController()); } }

	public static string SavePath { get { return Path.Combine(Application.persistentDataPath, "user.json"); } }

	public UserData CurrentUser
	{
		get
		{
			if (_user == null)
			{
				Load();
			}
			return _user;
		}
	}

	public static void Subscribe(EventType eventType, Action<EventData> action)
	{
		if (!Dispatcher.Contains(action, eventType))
		{
			Dispatcher.Subscribe(action, eventType);
		}
	}

	public static void Unsubscribe(EventType eventType, Action<EventData> action)
	{
		if (Dispatcher.Contains(action, eventType))
		{
			Dispatcher.Unsubscribe(action, eventType);
		}
	}

	private static void Dispatch(EventType eventType)
	{
		Dispatcher.Dispatch(new EventData(), eventType);
	}

	/// <summary>
	/// Reads the saved user, or makes a fresh one with the start kit and saves it.
	/// </summary>
	public void Load()
	{
		if (File.Exists(SavePath))
		{
			_user = JsonSerializer.Deserialize<UserData>(File.ReadAllText(SavePath), StorageController.Json);
			return;
		}
		_user = new UserData();
		_user.user.nick = SettingsController.Get.Data.startNick;
		BonusController.Get.ProcessBonus(SettingsController.Get.Data.startBonusId).Apply();
		foreach (var mon in UserPixelmonController.Get.GetUserPixelMons())
		{
			if (_user.deck.Count < 3)
			{
				_user.deck.Add(mon.id);
			}
		}
		var skins = UserArtikulController.Get.GetUserArtikulsByArtikulType(ArtikulType.SKIN);
		if (skins.Count > 0)
		{
			_user.settings.activeSkinId = skins[0].artikulId;
		}
		Save();
	}

	public void Save()
	{
		Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
		File.WriteAllText(SavePath, JsonSerializer.Serialize(CurrentUser, StorageController.Json));
	}

	public int GetUserMoney(MoneyType moneyType)
	{
		int count;
		return CurrentUser.money.TryGetValue(moneyType, out count) ? count : 0;
	}

	/// <summary>
	/// Adds (or with a negative count spends) money; the balance never goes below 0.
	/// </summary>
	public void AddMoney(MoneyType moneyType, int count)
	{
		CurrentUser.money[moneyType] = Math.Max(0, GetUserMoney(moneyType) + count);
		Save();
		Dispatch(EventType.USER_MONEY_CHANGED);
	}

	public void ChangeNick(string nick)
	{
		CurrentUser.user.nick = nick;
		Save();
		Dispatch(EventType.USER_NICK_CHANGED);
	}

	public void AddCups(int count)
	{
		CurrentUser.user.cups += count;
		Save();
	}

	public void AddPokemonCaught() { CurrentUser.stats.pokemonsCaught++; Save(); }

	public void AddPVPWin() { CurrentUser.stats.fightsWin++; Save(); }

	public void AddTrainerFight() { CurrentUser.stats.trainersFight++; Save(); }

	public void AddAdShown() { CurrentUser.stats.adsShown++; Save(); }

	public void AddPokemonTrained() { CurrentUser.stats.pokemonsTrained++; Save(); }

	public void SaveAstralTwinComplete() { CurrentUser.stats.astralTwinsComplete++; Save(); }

	public void AddMetersWalked(int meters) { CurrentUser.stats.metersWalked += meters; Save(); }

	public int ScreenShotNum { get { return CurrentUser.stats.screenShots; } }

	public void ScreenShotCounterInc() { CurrentUser.stats.screenShots++; Save(); }

	public void SetActiveAR(bool active) { CurrentUser.settings.activeAR = active; Save(); }

	public void SetJoistickPosition(JoisticPosition position) { CurrentUser.settings.joistickPosition = position; Save(); }

	/// <summary>
	/// Puts a picked-up artikul into the user's active slot.
	/// </summary>
	public void ActivateArticulInSlot(int artikulId) { CurrentUser.settings.slotArtikulId = artikulId; Save(); }

	/// <summary>
	/// Saves the deck as creature ids in order; notify tells deck listeners.
	/// </summary>
	public void SavePixelmonDeck(List<int> deck, bool notify = false)
	{
		CurrentUser.deck = new List<int>(deck);
		Save();
		if (notify)
		{
			Dispatch(EventType.USER_DECK_CHANGED);
		}
	}

	/// <summary>
	/// A new list of the deck's creatures that are still owned.
	/// </summary>
	public List<PixelMonData> GetSavedPixelmonDeck()
	{
		var owned = UserPixelmonController.Get.GetUserPixelMons();
		var deck = new List<PixelMonData>();
		foreach (var id in CurrentUser.deck)
		{
			var mon = owned.Find(m => m.id == id);
			if (mon != null)
			{
				deck.Add(mon);
			}
		}
		return deck;
	}

	public SkinData GetActiveSkin()
	{
		return SkinStorageData.Get.GetObjectByKey(CurrentUser.settings.activeSkinId);
	}

	/// <summary>
	/// Equips the skin of the user's artikul record userSkinId.
	/// </summary>
	public void SetActiveSkin(int userSkinId)
	{
		var record = CurrentUser.artikuls.Find(a => a.Id == userSkinId);
		if (record == null)
		{
			return;
		}
		CurrentUser.settings.activeSkinId = record.artikulId;
		Save();
		Dispatch(EventType.USER_SKIN_CHANGED);
	}
}
