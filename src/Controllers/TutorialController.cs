using engine.helpers;
using engine.unity;

public class ChangeTutorialaStateEventArgs
{
	public bool isBlockInput;
}

/// <summary>
/// Tells the map whether a tutorial hint blocks its input.
/// </summary>
public class ChangeTutorialaStateEvent : DependSceneEvent<ChangeTutorialaStateEvent, ChangeTutorialaStateEventArgs>
{
}

/// <summary>
/// The tutorial hint shown over the game; a click on it completes the current step.
/// </summary>
public static class TutorialView
{
	public enum EventType
	{
		CLICK,
	}

	public static void Dispatch(EventType eventType)
	{
		TutorialController.Get.OnViewEvent(eventType);
	}
}

/// <summary>
/// Tutorial steps in order, the user's progress saved with the user. It runs while the data turns it
/// on and steps are left; each step's hint blocks map input until the hint is clicked.
/// </summary>
public sealed class TutorialController
{
	public enum StepId
	{
		Step3 = 3,
	}

	private static TutorialController _instance;

	public static TutorialController Get { get { return _instance ?? (_instance = new TutorialController()); } }

	private static UserSettings Progress { get { return UserController.Get.CurrentUser.settings; } }

	public bool UseTutorial
	{
		get { return SettingsController.Get.Data.useTutorial && Progress.tutorialStep < (int)StepId.Step3; }
	}

	public bool IsStepComplete(StepId step)
	{
		return Progress.tutorialStep >= (int)step;
	}

	/// <summary>
	/// Shows the current step's hint, which blocks map input.
	/// </summary>
	public void ShowCurrentStep()
	{
		if (UseTutorial)
		{
			ChangeTutorialaStateEvent.GlobalDispatch(new ChangeTutorialaStateEventArgs { isBlockInput = true });
		}
	}

	public void OnViewEvent(TutorialView.EventType eventType)
	{
		if (eventType != TutorialView.EventType.CLICK || !UseTutorial)
		{
			return;
		}
		Progress.tutorialStep++;
		UserController.Get.Save();
		ChangeTutorialaStateEvent.GlobalDispatch(new ChangeTutorialaStateEventArgs { isBlockInput = false });
	}

	/// <summary>
	/// During the tutorial, before any training, hints that this creature can be trained.
	/// </summary>
	public void CheckForFirstPixelmonTrain(PixelMonData mon)
	{
		if (!UseTutorial || UserController.Get.CurrentUser.stats.pokemonsTrained > 0)
		{
			return;
		}
		var level = UserPixelmonController.Get.GetCurrentLevelPixelmon(mon.id);
		if (UserArtikulController.Get.GetUserArtikulCount(mon.id) >= level.monCount
			&& UserController.Get.GetUserMoney(MoneyType.ESSENTIAL) >= level.essentialCount)
		{
			NotifyController.Get.Push(new NotifyData { type = NotifyType.COMMON, text = LocalizationManager.GetTranslate("ui.notify.pixelmon_can_training") });
		}
	}
}
