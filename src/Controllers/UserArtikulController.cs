using System;
using System.Collections.Generic;
using engine.events;

/// <summary>
/// The user's artikuls: one record per artikul id with its amount.
/// </summary>
public sealed class UserArtikulController
{
	public enum EventType
	{
		ARTIKUL_CHANGED,
	}

	/// <summary>
	/// count is the new amount of the artikul.
	/// </summary>
	public class EventData
	{
		public int artikulId;
		public int count;
	}

	private static readonly BaseEvent<EventData> Dispatcher = new BaseEvent<EventData>();
	private static UserArtikulController _instance;

	public static UserArtikulController Get { get { return _instance ?? (_instance = new UserArtikulController()); } }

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

	public UserArtikul GetUserArtikulByArtikulId(int artikulId)
	{
		return UserController.Get.CurrentUser.artikuls.Find(a => a.artikulId == artikulId);
	}

	public int GetUserArtikulCount(int artikulId)
	{
		var record = GetUserArtikulByArtikulId(artikulId);
		return record != null ? record.amount : 0;
	}

	/// <summary>
	/// Records of the given type that the user has at least one of.
	/// </summary>
	public List<UserArtikul> GetUserArtikulsByArtikulType(ArtikulType type)
	{
		return UserController.Get.CurrentUser.artikuls.FindAll(a =>
		{
			var data = ArtikulController.Get.GetArtikul(a.artikulId);
			return a.amount > 0 && data != null && data.type == type;
		});
	}

	/// <summary>
	/// Adds count (negative: removes, not below 0). The first copy of a creature makes it owned.
	/// </summary>
	public void AddUserArtikulByArtikulId(int artikulId, int count)
	{
		var user = UserController.Get.CurrentUser;
		var record = GetUserArtikulByArtikulId(artikulId);
		if (record == null)
		{
			int lastId = 0;
			foreach (var a in user.artikuls)
			{
				lastId = Math.Max(lastId, a.Id);
			}
			record = new UserArtikul { Id = lastId + 1, artikulId = artikulId };
			user.artikuls.Add(record);
		}
		record.amount = Math.Max(0, record.amount + count);
		var data = ArtikulController.Get.GetArtikul(artikulId);
		if (data != null && data.type == ArtikulType.PIXELMON && record.amount > 0)
		{
			UserPixelmonController.Get.AddPixelmon(artikulId);
		}
		UserController.Get.Save();
		Dispatcher.Dispatch(new EventData { artikulId = artikulId, count = record.amount }, EventType.ARTIKUL_CHANGED);
	}
}
