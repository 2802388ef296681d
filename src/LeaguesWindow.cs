/*
 * A single-instance window with no content logic of its own. Show loads it with a fader and
 * without allowing touches outside it, and skips loading while an instance is registered. OnShow
 * and OnHide set and clear the static instance that Get and IsShowWindow read.
 */
using UnityEngine;
using engine.unity;


[GameWindowParams(BaseGameWindowType.LEAGUE_WINDOW)]
public class LeaguesWindow : BaseGameWindow
{

    private static LeaguesWindow _instance = null;

    public static LeaguesWindow Get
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

        var wnd = BaseWindow.Load("LeaguesWindow") as LeaguesWindow;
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
}
