/*
 * A single-instance window whose button opens the shop. Show loads it with a fader and with
 * touches outside it allowed, only when no instance is registered. OnShow and OnHide keep the
 * static instance in step with the window's visibility.
 */
using UnityEngine;
using engine.unity;


[GameWindowParams(BaseGameWindowType.INVENTORY_WINDOW)]
public class InventoryWindow : BaseGameWindow
{

    private static InventoryWindow _instance = null;

    public static InventoryWindow Get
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

        var wnd = BaseWindow.Load("InventoryWindow") as InventoryWindow;
        wnd.Params.needFader = true;
        wnd.Params.allowTouchOutside = true;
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

    public void OnShopButtonClick()
    {
        // The shop is opened with the NONE block type.
        ShopWindow.Show(ShopItemsBlockType.NONE);
    }

}
