/*
 * Shows one shop offer. SetData stores the record, block number and line flag, and UpdateItem
 * fills the title, price, amount, icon and "new" badge. The divider line stays hidden until
 * ShopBlock calls RefreshLine after layout, and a click passes the record to ShopController.Buy.
 */
using engine.data;
using engine.helpers;
using UnityEngine;

public class ShopItem : MonoBehaviour
{
	public UIWidget container;
	public UILabel title;
	public UITexture icon;
	public UILabel amount;
	public UILabel price;
	public UISprite line;
	public UISprite newSprite;

	private ShopData _shopData;
	private int _blockNumber;
	private bool _showLine;

	public void SetData(ShopData shopData, int blockNumber, bool showLine)
	{
		_shopData = shopData;
		_blockNumber = blockNumber;
		_showLine = showLine;
		UpdateItem();
	}

	public void UpdateItem()
	{
		if (_shopData == null)
		{
			return;
		}

		title.text = LocalizationManager.GetTranslate(_shopData.title);
		price.text = _shopData.cost.ToString();
		
		// Counts above 1000 are formatted with "." as the group separator. Smaller counts are
		// printed as they are.
		if (_shopData.count > 1000)
		{
			amount.text = string.Format("x{0}", Utility.GetNumberSeparateFormat(_shopData.count,"."));
		}
		else
		{
			amount.text = string.Format("x{0}", _shopData.count);
		}
		
		var img = _shopData.icon;

		// Only block 1 switches to the "_custom" icon variant, and only when custom content is on.
		if (_blockNumber - 1 == 0)
		{
			if(CustomContentController.Get.useCustomCube)
				img = $"{img}_custom";
		}

		icon.mainTexture = Resources.Load(string.Format("{0}/{1}",ImageDefinitions.PathToIcons, img)) as Texture;
		NGUITools.SetActive(line.gameObject, false);

		// The badge shows for new offers until the user's stored shop version matches the current
		// one.
		var showNew = _shopData.isNew && UserController.Get.CurrentUser.settings.shopSeenVersion != SettingsController.Get.ShopVersion;
		NGUITools.SetActive(newSprite.gameObject, showNew);
	}

	public void RefreshLine()
	{
		NGUITools.SetActive(line.gameObject, _showLine);
	}

	private System.Collections.IEnumerator UpdateLine()
	{
		yield return null;
		NGUITools.SetActive(line.gameObject, false);
	}

	public void OnBtnClick()
	{
		if (_shopData == null)
		{
			return;
		}
		ShopController.Get.Buy(_shopData);
	}

}
