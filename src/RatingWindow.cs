/*
 * Opens a single rating window with a fader and no outside touches, tracking the instance from
 * OnShow to OnHide.
 */
using System;
using engine.unity;

[GameWindowParams(BaseGameWindowType.RATING_WINDOW)]
public class RatingWindow : BaseGameWindow
{
    #region singleton

    /// <summary>
    /// Non-null from OnShow to OnHide; Show returns early while it is set.
    /// </summary>
    private static RatingWindow _instance = null;

    public static RatingWindow Get
    {
        get { return _instance; }
    }


    /// <summary>
    /// True only while an instance exists and reports itself shown.
    /// </summary>
    public static bool IsShowWindow
    {
        get { return _instance != null && _instance.IsShow; }
    }

    #endregion

    #region show/hide

    public static void Show()
    {
        if (_instance != null)
        {
            return;
        }

        var window = Load("RatingWindow") as RatingWindow;
        window.Params.needFader = true;
        window.Params.allowTouchOutside = false;
        window.Params.queueType = WindowQueue.Type.New;
        window.InternalShow(null);
    }

    public static void HideWindow()
    {
        if (!IsShowWindow)
        {
            return;
        }

        _instance.Hide();
    }

    #endregion

    #region override methods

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

    #endregion
}
