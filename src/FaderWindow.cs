/*
 * A full-screen fader window placed on the top queue, with at most one registered instance. Show
 * does nothing while the instance is set; OnShow sets the instance and OnHide clears it.
 */
using engine.unity;
using UnityEngine;

[GameWindowParams(BaseGameWindowType.FaderWindow)]
public class FaderWindow : BaseGameWindow
{
  private static FaderWindow _instance = null;

  public static FaderWindow Get
  {
    get
    {
      return FaderWindow._instance;
    }
  }

  public static bool IsShowWindow
  {
    get
    {
      if (FaderWindow._instance != null)
        return FaderWindow._instance.IsShow;
      else
        return false;
    }
  }

  public static void Show()
  {
    if (FaderWindow._instance != null)
      return;
    FaderWindow baseWindow = BaseWindow.Load("FaderWindow") as FaderWindow;
    baseWindow.Params.needFader = true;
    baseWindow.Params.allowTouchOutside = false;
    // The Top queue type, unlike the New type of the other windows here.
    baseWindow.Params.queueType = WindowQueue.Type.Top;
    baseWindow.InternalShow(null);
  }

  public static void HideWindow()
  {
    if (!FaderWindow.IsShowWindow)
      return;
    FaderWindow._instance.Hide();
  }

  public override void OnShow()
  {
    base.OnShow();
    FaderWindow._instance = this;
  }

  public override void OnHide()
  {
    FaderWindow._instance = null;
    base.OnHide();
  }
}
