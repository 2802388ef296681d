/*
 * A single-instance window with no content logic of its own. Show loads the prefab only when no
 * instance is registered, with a fader and touches outside it allowed, and queues it as New.
 * OnShow and OnHide set and clear the static instance that Get and IsShowWindow read.
 */
using UnityEngine;
using engine.unity;

[GameWindowParams(BaseGameWindowType.INCUBATOR_ACTION_WINDOW)]

public class IncubatorActionWindow : BaseGameWindow {

    private static IncubatorActionWindow _instance = null;

    public static IncubatorActionWindow Get
    {
        get { return _instance; }
    }

    public static bool IsShowWindow
    {
        get { return _instance != null && _instance.IsShow; }
    }

    public static void Show()
    {
        if (_instance != null)
            return;

        var wnd = BaseWindow.Load("IncubatorActionWindow") as IncubatorActionWindow;
        wnd.Params.needFader = true;
        wnd.Params.allowTouchOutside = true;
        wnd.Params.queueType = WindowQueue.Type.New;
        // The window is shown with no parameters.
        wnd.InternalShow(null);
    }

    public static void HideWindow()
    {
        if (!IsShowWindow)
            return;

        _instance.Hide();
    }

    public override void OnShow()
    {
        base.OnShow();
        _instance = this;
    }

    public override void OnHide()
    {
        _instance = null;
        base.OnHide();
    }

}
