/*
 * A single-instance window that can open the incubator action window. Show loads it with a fader
 * and without allowing touches outside it, but only while no instance is registered. OnShow and
 * OnHide set and clear the static instance read by Get and IsShowWindow.
 */
using UnityEngine;
using engine.unity;

[GameWindowParams(BaseGameWindowType.INCUBATOR_WINDOW)]

public class IncubatorWindow : BaseGameWindow {

    private static IncubatorWindow _instance = null;

    public static IncubatorWindow Get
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

        var wnd = BaseWindow.Load("IncubatorWindow") as IncubatorWindow;
        wnd.Params.needFader = true;
        wnd.Params.allowTouchOutside = false;
        wnd.Params.queueType = WindowQueue.Type.New;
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


    /// <summary>
    /// This opens the action window on top. It does nothing if an action window instance is already
    /// registered.
    /// </summary>
    public void OnActionButtonClick()
    {
        IncubatorActionWindow.Show();
    }
}
