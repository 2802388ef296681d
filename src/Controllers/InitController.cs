using engine.operations;

/// <summary>
/// The start sequence after sign-in: server settings, tickets, deploy data, then the game.
/// </summary>
public sealed class InitController
{
	private static InitController _instance;

	public static InitController Get { get { return _instance ?? (_instance = new InitController()); } }

	/// <summary>
	/// Signed in: asks for the custom settings, the tickets and the deploy version (which then loads the data).
	/// </summary>
	public void OnAuthComplete(NetworkEventArgs args)
	{
		InitScreen.Get.UnsubscribeOnAuth();
		InitScreen.Get.GetCustomSettings();
		InitScreen.Get.GetTickets();
		InitScreen.Get.GetDeployVersion();
	}

	/// <summary>
	/// The data is loaded: loads the user, hides the loading window, shows the map, counts the start
	/// for the banners (the counters kept in the user's settings) and shows a due start banner.
	/// </summary>
	public void OnInitDataComplete()
	{
		UserController.Get.Load();
		LoadingWindow.HideWindow();
		// The tutorial hint is shown in a later frame, once the map's input processes have started.
		OperationsManager.Get.Add(TutorialController.Get.ShowCurrentStep);
		MapScreen.Get.Show();
		var banners = BannerController.Get.Banners;
		var settings = UserController.Get.CurrentUser.settings;
		for (int i = 0; i < banners.Count && i < settings.bannerIntervals.Count; i++)
		{
			banners[i].currInterval = settings.bannerIntervals[i];
		}
		BannerController.Get.IncInterval();
		settings.bannerIntervals = banners.ConvertAll(b => b.currInterval);
		UserController.Get.Save();
		BannerController.Get.ShowFirstBanner();
	}
}
