/*
 * Builds one shop section. Init fetches the block's items from ShopController, sorts them, clones
 * a hidden item template into a table, sizes the container to fit, and sets the localized title.
 * Layout work that needs NGUI to measure the new children is deferred to a coroutine, which
 * resizes the collider, repositions the table and then shows the items' divider lines.
 * OnInfoBtnClick uses the stored block number to open either a text message or a creature info
 * window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using engine.data;
using engine.unity;
using UnityEngine;

public class ShopBlock : MonoBehaviour
{
	public UIWidget container;

	public UITable blockTable;
	public ShopItem itemTemplate;

	public UILabel title;

	private readonly List<ShopItem> _items = new List<ShopItem>();

	/// <summary>
	/// Block number saved by Init and read later by OnInfoBtnClick.
	/// </summary>
	private int bn;

	public void Init(int blockNumber)
	{
		bn = blockNumber;
		NGUITools.SetActive(gameObject, true);
		NGUITools.SetActive(itemTemplate.gameObject, false);

		var itemsData = ShopController.Get.GetShopItems(blockNumber);

		// Items are ordered by their sort value before cloning, so the child names item_1, item_2
		// and so on follow that order.
		itemsData.Sort((data1, data2) => data1.sort.CompareTo(data2.sort));

		var itemsCount = itemsData.Count;
		for (var i = 0; i < itemsCount; i++)
		{
			var go = NGUITools.AddChild(blockTable.gameObject, itemTemplate.gameObject);
			go.name = string.Format("item_{0}", i + 1);
			var shopItem = go.GetComponent<ShopItem>();
			NGUITools.SetActive(go.gameObject, true);
			// The last argument is true for each item outside the table's first column. With 3
			// columns, indices 0 and 3 get false, and 1, 2, 4 and 5 get true.
			shopItem.SetData(itemsData[i], blockNumber, i % blockTable.columns > 0);
			_items.Add(shopItem);
		}

		var gap = (int)blockTable.padding.y;

		// Rows are counted in threes, rounded up, plus fixed padding. For example, 7 items, a
		// template 200 high and a gap of 10 give (200 + 10) * 3 + 10 * 2 + 126 = 776.
		container.height = (itemTemplate.container.height + gap) * (itemsCount / 3 + (itemsCount % 3 == 0 ? 0 : 1)) + gap * 2 + 126;

		StartCoroutine(ResizeCollider());

		title.text = LocalizationManager.GetTranslate(ShopController.Get.GetBlockByNumber(blockNumber).title);
	}

	/// <summary>
	/// Each one-frame wait lets NGUI apply that frame's layout before the next step, so the lines
	/// appear only after the table has placed the items.
	/// </summary>
	private IEnumerator ResizeCollider()
	{
		yield return null;
		container.ResizeCollider();
		blockTable.Reposition();
		yield return null;
		foreach (var item in _items)
		{
			item.RefreshLine();
		}
	}

	public void OnInfoBtnClick()
	{
		var shopBlockData = ShopController.Get.GetBlockByNumber(bn);
		if (!shopBlockData.isMon)
		{
			MessageWindow.Show(new MessageWindowParams(
				LocalizationManager.GetTranslate(shopBlockData.messageDescr),
				string.Empty,
				string.Empty,
				null,
				"OK",
				null,
				"CANCEL",
				MessageWindowParams.MessageWndType.MESSAGE_ONLY_TYPE,
				KeyCode.None)
			{
				titleText = LocalizationManager.GetTranslate(shopBlockData.messageTitle)
			});
		}
		else
		{
			var itemsData = ShopController.Get.GetShopItems(bn);
			// Reads the first item of the block, so a creature block must have at least one item.
			var myMonData = PixelMonStorageData.Get.GetObjectByKey(itemsData[0].artikulId);
			var levelData = UserPixelmonController.Get.GetCurrentLevelPixelmon(myMonData.id);
			var pixUser = UserArtikulController.Get.GetUserArtikulByArtikulId(myMonData.id);

			ShopWindow.Get.windowContainer.SetActive(false);

			if (PokemonInfoWindow.Get != null)
			{
				PokemonInfoWindow.Get.Hide();
			}

			// Upgrading is offered only when the user owns the creature and holds at least as many
			// copies as the current level's monCount, with both above zero.
			if (pixUser != null && pixUser.amount > 0 && levelData.monCount > 0 && pixUser.amount >= levelData.monCount) 
			{
				var windowParams = new PokemonInfoWindowParams();
				windowParams.id = myMonData.id;
				windowParams.canUpgrade = true;
				windowParams.levelData = null;
				PokemonInfoWindow.Show(windowParams);
			}
			else 
			{
				var windowParams = new PokemonInfoWindowParams();
				windowParams.id = myMonData.id;
				windowParams.canUpgrade = false;
				windowParams.levelData = null;
				PokemonInfoWindow.Show(windowParams);
			}

			// Removing the handler before adding it keeps it registered once across repeated
			// clicks. The handler re-activates the container hidden above.
			PokemonInfoWindow.OnHideEvent -= ShopWindow.Get.OnPokemonInfoWinodwHide;
			PokemonInfoWindow.OnHideEvent += ShopWindow.Get.OnPokemonInfoWinodwHide;
		}
	}
}
