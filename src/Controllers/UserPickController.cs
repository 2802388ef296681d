using System;
using engine.events;

/// <summary>
/// The common pick used in mining. Each pick lasts its artikul's durability in strikes; the
/// strikes made with the pick in hand are saved with the user.
/// </summary>
public sealed class UserPickController
{
	public enum EventType
	{
		ON_BITE,
	}

	public class EventData
	{
		public int artikulId;
	}

	private static readonly BaseEvent<EventData> Dispatcher = new BaseEvent<EventData>();
	private static UserPickController _instance;

	public static UserPickController Get { get { return _instance ?? (_instance = new UserPickController()); } }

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

	private static ArtikulData CommonPick
	{
		get { return ArtikulStorageData.Get.GetValues().Find(a => a.type == ArtikulType.PICK); }
	}

	public int GetCommonPickArtikulId { get { return CommonPick.id; } }

	public int GetCommonPickCount { get { return UserArtikulController.Get.GetUserArtikulCount(GetCommonPickArtikulId); } }

	/// <summary>
	/// Strikes left in the pick in hand; 0 with no pick.
	/// </summary>
	public int GetCommonPickLastDurability
	{
		get { return GetCommonPickCount > 0 ? CommonPick.durability - UserController.Get.CurrentUser.settings.pickStrikes : 0; }
	}

	/// <summary>
	/// One strike with the pick in hand; a worn-out pick is used up and the next one starts whole.
	/// </summary>
	public bool Bite()
	{
		if (GetCommonPickLastDurability <= 0)
		{
			return false;
		}
		var settings = UserController.Get.CurrentUser.settings;
		settings.pickStrikes++;
		if (settings.pickStrikes >= CommonPick.durability)
		{
			settings.pickStrikes = 0;
			UserArtikulController.Get.AddUserArtikulByArtikulId(GetCommonPickArtikulId, -1);
		}
		UserController.Get.Save();
		Dispatcher.Dispatch(new EventData { artikulId = GetCommonPickArtikulId }, EventType.ON_BITE);
		return true;
	}
}
