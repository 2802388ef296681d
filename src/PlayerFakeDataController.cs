/*
 * Supplies made-up nicknames and cup counts. Nicknames come from a text asset that is split into
 * lines at Start; cups are drawn from a range around the current user's count.
 */
using UnityEngine;

public class PlayerFakeDataController : engine.unity.MonoSingleton<PlayerFakeDataController>
{
	public static string PathToPrefabInstance { get { return "Prefabs/Player/PlayerFakeData"; } }

	private PlayerFakeNickData _nicksData;

	protected override void Init()
	{
		_nicksData = GetComponent<PlayerFakeNickData>();
	}

	void Start()
	{    
		_nicksData.NicKNamesCache = _nicksData.NicksResource.text.Split("\n"[0]);
	}

	public string GetRandomNickName(int maxSymbols)
	{
		string nickname = string.Empty;
		// Makes up to 100 random picks for a non-empty name within maxSymbols; if none fits, the
		// last pick is returned anyway.
		for (int i = 0; i < 100; i++)
		{
			nickname = _nicksData.NicKNamesCache[Random.Range(0, _nicksData.NicKNamesCache.Length)];
			if (!string.IsNullOrEmpty(nickname) && nickname.Length <= maxSymbols)
				break;
		}
		
		return nickname;
	}
	
	public int GetRandomCups()
	{
		int cups = UserController.Get.CurrentUser.user.cups;
		// Integer Random.Range excludes its upper end, so 500 cups gives 400 to 599 before the
		// clamp to 0..MaxCups.
		int randomCups = Random.Range(cups - 100, cups + 100);
		randomCups = Mathf.Clamp(randomCups, 0, LeagueController.Get.MaxCups);
		return randomCups;
	}	
}
