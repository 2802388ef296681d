/*
 * Shop window kept as a single instance. OnShow stores the instance and builds one ShopBlock per
 * stored block, ordered by number; OnHide clears the instance, drops its subscriptions and raises
 * OnHideEvent. The silver balance label follows the money-changed event while the window is shown.
 * Show can carry a block type, and Start waits a frame and then scrolls to that block. While a
 * creature info window opened from a block is up, the content container is hidden, and
 * OnPokemonInfoWinodwHide shows it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using engine.data;
using engine.helpers;
using engine.integrations;
using engine.unity;
using UnityEngine;

[GameWindowParams(BaseGameWindowType.SHOP_WINDOW)]
public class ShopWindow : BaseGameWindow
{
	private static ShopWindow _instance;

	public UIScrollView scroll;
	public UIGrid grid;
	public ShopBlock blockTemplate;
	public UILabel gems;
	public GameObject header;
	public GameObject windowContainer;
	ShopItemsBlockType _block;

	private int blocksCount;

	public static event Action OnHideEvent = () => { };

	public static ShopWindow Get
	{
		get { return _instance; }
	}

	public static bool IsShowWindow
	{
		get { return _instance != null && _instance.IsShow; }
	}

	public static void Show(ShopItemsBlockType block = ShopItemsBlockType.NONE)
	{
		// _instance is non-null only between OnShow and OnHide, so calling Show while the window
		// is open does nothing.
		if (_instance != null)
		{
			return;
		}
		var wnd = Load("ShopWindow") as ShopWindow;
		wnd.Params.needFader = true;
		wnd.Params.allowTouchOutside = false;
		wnd.Params.queueType = WindowQueue.Type.New;
		wnd.InternalShow();
		// Set after InternalShow. Start reads it later, after its one-frame wait.
		wnd._block = block;
	}

	private IEnumerator Start()
	{
		yield return null;
		if (_block != ShopItemsBlockType.NONE) {
			ScrollToBlock (_block);
		}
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
		_instance = null;
		PokemonInfoWindow.OnHideEvent -= OnPokemonInfoWinodwHide;
		OnHideEvent();
		base.OnHide();
		UserController.Unsubscribe(UserController.EventType.USER_MONEY_CHANGED, OnUserMoneyChanged);
	}

	private void Init()
	{
		NGUITools.SetActive(blockTemplate.gameObject, false);
		// Fills the label immediately, since the subscription fires only on later changes.
		OnUserMoneyChanged(null);
		UserController.Subscribe(UserController.EventType.USER_MONEY_CHANGED, OnUserMoneyChanged);

		var shopBlocks = ShopBlockStorageData.Get.GetValues();

		shopBlocks.Sort((a, b) => a.number.CompareTo(b.number));
		foreach (var shopBlockData in shopBlocks)
		{
			var go = NGUITools.AddChild(grid.gameObject, blockTemplate.gameObject);
			go.name = string.Format("block_{0}", shopBlockData.number);
			var shopBlock = go.GetComponent<ShopBlock>();
			shopBlock.Init(shopBlockData.number);

			// Counted for the end clamp in ScrollToBlock.
			blocksCount++;
		}
		grid.Reposition();
		scroll.panel.clipOffset = new Vector2(0, -11);

		UserBtnNotifController.Get.ResetShopBtnCnt();
	}

	private void OnUserMoneyChanged(UserController.EventData eventData)
	{
		gems.text = UserController.Get.GetUserMoney(MoneyType.Silver).ToString();
	}

	public void OnClickPlusGems()
	{
		Hide();
		BankWindow.Show();
	}

	public void OnClickFreeGems()
	{
		header.GetComponent<BoxCollider>().enabled = false;
		// Re-enables the header collider after one second. Invoke finds AdActivate by its name, so
		// renaming that method breaks this.
		Invoke("AdActivate",1);
		AdsController.Get.ShowAd(IntegrationEventAdPlace.SHOP);
	}

	private void AdActivate()
	{
		header.GetComponent<BoxCollider>().enabled = true;
	}

	public void ScrollToBlock(ShopItemsBlockType blockType)
	{
		// Example: block 5 of 5, with a cellHeight of 400 and a panel height of 900, gives an
		// offset of 4 * 400 = 1600. That is clamped to 5 * 400 - 900 = 1100, so the view stops at
		// the last block.
		int index = ShopController.Get.GetBlockNumber(blockType) - 1;
		float shiftLenght = grid.cellHeight;
		float scrollOffcet = index * shiftLenght;
		float endScrollOffcet = blocksCount * shiftLenght - scroll.GetComponent<UIPanel> ().height;
		scrollOffcet = Mathf.Min (endScrollOffcet, scrollOffcet);
		Vector3 shift = new Vector3 (0, scrollOffcet, 0);
		scroll.MoveRelative (shift);
	}
	 
	public void OnPokemonInfoWinodwHide()
	{
		windowContainer.SetActive(true);
	}
}
