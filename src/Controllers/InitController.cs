using engine.operations;

/// <summary>The start sequence after sign-in: server settings, tickets, deploy data, then the game.</summary>
public sealed class InitController
{
	private static InitController _instance;

	public static InitController Get { get { return _instance ?? (_instance = new InitController()); } }

	/// <summary>Signed in: asks for the custom settings, the tickets and the deploy version (which then loads the data).</summary>
	public void OnAuthComplete(NetworkEventArgs args)
	{
		InitScreen.Get.UnsubscribeOnAuth();
		InitScreen.Get.GetCustomSettings();
		InitScreen.Get.GetTickets();
		InitScreen.Get.GetDeployVersion();
	}

	/// <summary>The data is loaded: loads the user, hides the loading window and shows the map.</summary>
	public void OnInitDataComplete()
	{
		UserController.Get.Load();
		LoadingWindow.HideWindow();
		// The tutorial hint is shown in a later frame, once the map's input processes have started.
		OperationsManager.Get.Add(TutorialController.Get.ShowCurrentStep);
		MapScreen.Get.Show();
	}
}
