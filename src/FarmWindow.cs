/*
 * A farm window with an ad button and a catch button that just closes it. One instance is tracked:
 * Show does nothing while it is set, OnShow registers it and OnHide clears it before the base
 * hide.
 */
using engine.integrations;
using engine.unity;
using UnityEngine;

[GameWindowParams(BaseGameWindowType.FarmWindow)]
public class FarmWindow : BaseGameWindow
{
  private static FarmWindow _instance = null;

  public static FarmWindow Get
  {
    get
    {
      return FarmWindow._instance;
    }
  }

  public static bool IsShowWindow
  {
    get
    {
      if (FarmWindow._instance != null)
        return FarmWindow._instance.IsShow;
      else
        return false;
    }
  }

  public static void Show()
  {
    if (FarmWindow._instance != null)
      return;
    FarmWindow baseWindow = BaseWindow.Load("FarmWindow") as FarmWindow;
    baseWindow.Params.needFader = true;
    baseWindow.Params.allowTouchOutside = false;
    baseWindow.Params.queueType = WindowQueue.Type.New;
    baseWindow.InternalShow(null);
  }

  public static void HideWindow()
  {
    if (!FarmWindow.IsShowWindow)
      return;
    FarmWindow._instance.Hide();
  }

  public override void OnShow()
  {
    base.OnShow();
    FarmWindow._instance = this;
  }

  public override void OnHide()
  {
    FarmWindow._instance = null;
    base.OnHide();
  }

  public void OnCatchButtonClick()
  {
    this.Hide();
  }

  public void OnAdsButtonClick()
  {
    // Asks AdsController to show an ad for the COMMON ad place.
    AdsController.Get.ShowAd(IntegrationEventAdPlace.COMMON);
  }

}
