/*
 * Runs the bank window as a single instance. Show loads it only when no instance is recorded.
 * OnShow records the instance and builds one BankBlock per block in BankController. OnHide clears
 * the instance and drops the money subscription. The balance label follows silver through
 * USER_MONEY_CHANGED, and the free gems button starts an ad while the header is blocked for one
 * second.
 */
using System;
using UnityEngine;
using engine.unity;

[GameWindowParams(BaseGameWindowType.BankWindow)]
public class BankWindow : BaseGameWindow
{
    public UIScrollView scroll;
    public UITable table;
    public BankBlock blockTemplate;
    public UILabel gems;
    public GameObject header;

    private static BankWindow _instance = null;
    public static BankWindow Get
    {
        get { return _instance; }
    }

    public static bool IsShowWindow
    {
        get { return _instance != null && _instance.IsShow; }
    }

    public static void Show()
    {
        // Show returns early once OnShow has recorded an instance.
        if (_instance != null)
        {
            return;
        }

        BankWindow bankWindow = BaseWindow.Load("BankWindow") as BankWindow;
        bankWindow.Params.needFader = true;
        bankWindow.Params.allowTouchOutside = false;
        bankWindow.Params.queueType = WindowQueue.Type.New;
        bankWindow.InternalShow();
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
        _instance = this;
        Init();
    }

    public override void OnHide()
    {
        // Clearing the instance lets a later Show load the window again.
        _instance = null;
        base.OnHide();

        UserController.Unsubscribe(UserController.EventType.USER_MONEY_CHANGED, OnUserMoneyChanged);
    }

    private void Init()
    {
        NGUITools.SetActive(blockTemplate.gameObject, false);

        // Fills the balance right away; a null event is fine because the handler ignores its
        // argument.
        OnUserMoneyChanged(null);
        UserController.Subscribe(UserController.EventType.USER_MONEY_CHANGED, OnUserMoneyChanged);

        int blocks = BankController.Get.BlockAmount;
        for (int i = 0; i < blocks; i++)
        {
            // Block numbers are 1-based and match the block_N object names.
            int block_num = i + 1;
            var newBlockObj = NGUITools.AddChild(table.gameObject, blockTemplate.gameObject);
            newBlockObj.name = string.Format("block_{0}", block_num);
            var bankBlock = newBlockObj.GetComponent<BankBlock>();
            bankBlock.Init(block_num);
        }

        table.Reposition();

        // Resets the scroll position and scrollbar after the table has been laid out.
        scroll.ResetPosition();
        scroll.verticalScrollBar.value = 0;
    }

    private void OnUserMoneyChanged(UserController.EventData eventData)
    {
        gems.text = UserController.Get.GetUserMoney(MoneyType.Silver).ToString();
    }

    public void OnClickFreeGems()
    {
        // Disabling the header collider blocks repeated taps. AdActivate turns it back on one
        // second later.
        header.GetComponent<BoxCollider>().enabled = false;
        Invoke("AdActivate", 1f);
        AdsController.Get.ShowAd(engine.integrations.IntegrationEventAdPlace.BANK);
    }

    private void AdActivate()
    {
        header.GetComponent<BoxCollider>().enabled = true;
    }
}
