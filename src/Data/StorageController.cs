/*
 * Downloads one JSON data scheme, turns it into a DataScheme and hands each list to its storage or
 * controller, then tells listeners how it went. Init only builds the URL and queues Load. Load
 * blocks on the HTTP request, then deserializes and applies the scheme. A failed download and a
 * failed parse or apply raise different events. INIT_DATA_COMPLETE fires only after Apply has
 * finished without an exception.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using engine.events;
using engine.operations;
using UnityEngine;

namespace engine.data
{
	/// <summary>
	/// Downloads the deploy data scheme from the server and fills the storages. The download runs
	/// inside an operation, so the status events fire on the main thread in a later frame.
	/// </summary>
	public sealed class StorageController
	{
		/// <summary>
		/// LOADING_DATA_ERROR means the request failed. INIT_DATA_ERROR means the text arrived but
		/// could not be deserialized or applied.
		/// </summary>
		public enum StatusEvent
		{
			LOADING_DATA_ERROR,
			INIT_DATA_ERROR,
			INIT_DATA_COMPLETE,
		}

		/// <summary>
		/// JSON form of the game data and of the saved user: fields, enums by name.
		/// </summary>
		public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
		{
			IncludeFields = true,
			Converters = { new JsonStringEnumConverter() },
		};

		/// <summary>
		/// One client is shared by every load. A response slower than 15 seconds throws and ends as
		/// LOADING_DATA_ERROR.
		/// </summary>
		private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
		private static StorageController _instance;
		private readonly BaseEvent _listeners = new BaseEvent();

		public static StorageController Get { get { return _instance ?? (_instance = new StorageController()); } }

		public void Subscribe(Action action, StatusEvent status)
		{
			// The check stops the same action being added twice for one status, which would make
			// it run twice per dispatch.
			if (!_listeners.Contains(action, status))
			{
				_listeners.Subscribe(action, status);
			}
		}

		public void Unsubscribe(Action action, StatusEvent status)
		{
			_listeners.Unsubscribe(action, status);
		}

		/// <summary>
		/// Loads "&lt;server&gt;/&lt;path&gt;/&lt;version&gt;/&lt;schemeName&gt;.json".
		/// </summary>
		public void Init(string path, string schemeName, string version)
		{
			// With path "p", version "v" and scheme "s", the URL is "<server url>/p/v/s.json".
			string url = string.Format("{0}/{1}/{2}/{3}.json", AppController.Get.SrvInfo.Url, path, version, schemeName);
			OperationsManager.Get.Add(() => Load(url));
		}

		private void Load(string url)
		{
			string text;
			try
			{
				text = Client.GetStringAsync(url).GetAwaiter().GetResult();
			}
			catch (Exception e)
			{
				Debug.LogError("[StorageController] loading " + url + " failed: " + e.Message);
				Dispatch(StatusEvent.LOADING_DATA_ERROR);
				return;
			}
			try
			{
				// A parse error and any exception thrown inside Apply both end here. Storages
				// filled before the exception keep their new contents.
				Apply(JsonSerializer.Deserialize<DataScheme>(text, Json));
			}
			catch (Exception e)
			{
				Debug.LogError("[StorageController] bad data scheme: " + e.Message);
				Dispatch(StatusEvent.INIT_DATA_ERROR);
				return;
			}
			Dispatch(StatusEvent.INIT_DATA_COMPLETE);
		}

		private static void Apply(DataScheme scheme)
		{
			// Settings and bank get empty defaults when missing. The other lists go through Fill,
			// which turns null into an empty list.
			SettingsController.Get.Data = scheme.settings ?? new SettingsData();
			BankController.Get.Positions = scheme.bank ?? new List<BankData>();
			ArtikulStorageData.Get.Fill(scheme.artikuls);
			PixelMonStorageData.Get.Fill(scheme.pixelmons);
			PixelmonLevelStorageData.Get.Fill(scheme.pixelmonLevels);
			ElementStorageData.Get.Fill(scheme.elements);
			CubeStorageData.Get.Fill(scheme.cubes);
			ShopBlockStorageData.Get.Fill(scheme.shopBlocks);
			ShopStorageData.Get.Fill(scheme.shop);
			SkinStorageData.Get.Fill(scheme.skins);
			BonusStorageData.Get.Fill(scheme.bonuses);
			BonusOnMapStorageData.Get.Fill(scheme.bonusesOnMap);
			ChestOnMapStorageData.Get.Fill(scheme.chestsOnMap);
			ChestBuyStorageData.Get.Fill(scheme.chestSpawns);
			LeagueStorageData.Get.Fill(scheme.leagues);
			MiniGameStorageData.Get.Fill(scheme.miniGames);
			// Clearing first means a second load replaces the banners instead of adding to them. A
			// missing banner list leaves none.
			BannerController.Get.Banners.Clear();
			scheme.banners?.ForEach(BannerController.Get.AddBannerData);
		}

		private void Dispatch(StatusEvent status)
		{
			_listeners.Dispatch(status);
		}
	}
}
