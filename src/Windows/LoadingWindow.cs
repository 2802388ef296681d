/*
 * A static event carries loading progress from the start-up code to the loading window, which
 * keeps at most one instance. The window subscribes on show and at once draws the shared cached
 * args, so it catches up with progress dispatched before it opened. It unsubscribes on hide or, if
 * destroyed without hiding, at the next dispatch.
 */
using System;
using engine.unity;
using UnityEngine;

/// <summary>
/// Progress of the start-up loading. InitScreen fills the cached args and dispatches them.
/// </summary>
public class LoadingProgressEventArgs
{
    /// <summary>
    /// One shared instance is filled and redispatched instead of new args per update, so its fields
    /// hold the latest progress for a window that opens later.
    /// </summary>
    public static readonly LoadingProgressEventArgs CacheEvent = new LoadingProgressEventArgs();

    /// <summary>
    /// Percent, 0..100.
    /// </summary>
    public float progress;
    public string message;
}

public static class LoadingProgressEvent
{
    private static event Action<LoadingProgressEventArgs> _handlers;

    public static void GlobalSubscribe(Action<LoadingProgressEventArgs> handler)
    {
        // Removing first keeps a single copy, so a handler subscribed twice still runs once per
        // dispatch.
        _handlers -= handler;
        _handlers += handler;
    }

    public static void GlobalUnsubscribe(Action<LoadingProgressEventArgs> handler)
    {
        _handlers -= handler;
    }

    public static void GlobalDispatch(LoadingProgressEventArgs args)
    {
        if (_handlers != null)
        {
            _handlers(args);
        }
    }
}

[GameWindowParams(BaseGameWindowType.LOADING_WINDOW)]
public class LoadingWindow : BaseGameWindow
{
    public UILabel message;
    public UILabel progress;

    private static LoadingWindow _instance = null;

    public static bool IsShowWindow
    {
        get { return _instance != null && _instance.IsShow; }
    }

    public static void Show(LoadingShowParametre showParams)
    {
        if (_instance != null)
        {
            // A second Show while a window exists is ignored.
            return;
        }

        LoadingWindow window = Load("LoadingWindow") as LoadingWindow;
        window.Params.queueType = WindowQueue.Type.New;
        window.Params.needFader = false;
        window.Params.isModal = true;
        window.Params.allowTouchOutside = false;
        window.InternalShow(showParams);
    }

    public static void HideWindow()
    {
        if (!IsShowWindow)
        {
            return;
        }

        _instance.Hide();
    }

    public override void OnShow()
    {
        base.OnShow();
        // Set here and cleared in OnHide, which bounds the span in which Show refuses new windows.
        _instance = this;

        var prms = ShowParams as LoadingShowParametre;
        NGUITools.SetActive(message.gameObject, prms.IsShowLoadingMsg);
        NGUITools.SetActive(progress.gameObject, prms.IsShowProgress);
        LoadingProgressEvent.GlobalSubscribe(OnProgress);
        // Draws the cached progress at once instead of waiting for the next dispatch.
        OnProgress(LoadingProgressEventArgs.CacheEvent);
    }

    public override void OnHide()
    {
        LoadingProgressEvent.GlobalUnsubscribe(OnProgress);
        _instance = null;
        base.OnHide();
    }

    private void OnProgress(LoadingProgressEventArgs args)
    {
        // A window destroyed with its scene never hid, so it drops its subscription here.
        if (this == null)
        {
            LoadingProgressEvent.GlobalUnsubscribe(OnProgress);
            return;
        }
        message.text = args.message;
        // Rounded to a whole percent, e.g. 42.6 shows as "43%".
        progress.text = string.Format("{0}%", Mathf.RoundToInt(args.progress));
    }
}
