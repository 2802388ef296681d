using engine.unity;
using UnityEngine;

/// <summary>
/// A notice on screen; it removes itself after a few seconds.
/// </summary>
public class UINotify : MonoBehaviour
{
	public UILabel text;

	public void Show(NotifyData data)
	{
		text.text = data.text;
		Invoke("Close", NotifyController.ShowSeconds);
	}

	private void Close()
	{
		Destroy(gameObject);
	}
}

/// <summary>
/// Shows notices.
/// </summary>
public sealed class NotifyController
{
	public const float ShowSeconds = 3f;

	private static NotifyController _instance;

	public static NotifyController Get { get { return _instance ?? (_instance = new NotifyController()); } }

	public void Push(NotifyData data)
	{
		Debug.Log("[Notify] " + data.type + ": " + data.text);
		ScreenController.Get.LoadUI("UINotify", true).GetComponent<UINotify>().Show(data);
	}
}
