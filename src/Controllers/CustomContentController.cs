using System.Collections.Generic;
using engine.data;

/// <summary>
/// Content switches of the data: the custom cube art, the hidden cap and hidden creatures.
/// </summary>
public sealed class CustomContentController
{
	private static CustomContentController _instance;

	public static CustomContentController Get { get { return _instance ?? (_instance = new CustomContentController()); } }

	public bool useCustomCube { get { return SettingsController.Get.Data.useCustomCube; } }

	public bool hideCap { get { return SettingsController.Get.Data.hideCap; } }

	public bool IsHideMon(int pixelmonId)
	{
		return SettingsController.Get.Data.hiddenMons.Contains(pixelmonId);
	}

	/// <summary>
	/// A random creature that is neither hidden nor in except; null when none is left.
	/// </summary>
	public PixelMonData GetRandomValidMon(HashSet<int> except)
	{
		var valid = PixelMonStorageData.Get.GetValues().FindAll(m => !IsHideMon(m.id) && !except.Contains(m.id));
		return valid.Count > 0 ? valid[UnityEngine.Random.Range(0, valid.Count)] : null;
	}
}
