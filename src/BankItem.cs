/*
 * Shows one bank offer. SetData stores the bank entry, position and line flag, and looks up the
 * store product by the entry key. UpdateItem then fills in the amount, the localized price and the
 * icon, leaving the line hidden. RefreshLine later applies the stored line flag, and a click asks
 * BankController to buy the product.
 */
using System.Collections;
using UnityEngine;

public class BankItem : MonoBehaviour
{
    public UIWidget container;
    public UITexture icon;
    public UILabel amount;
    public UILabel price;
    public UISprite line;

    private BankData _bankData;
    private UM_InAppProduct _productData;
    private int _posNumber;
    private bool _showLine;

    public void SetData(BankData bankData, int posNumber, bool showLine)
    {
        _bankData = bankData;
        _posNumber = posNumber;
        _showLine = showLine;

        _productData = UM_InAppPurchaseManager.GetProductById(_bankData.key);
        UpdateItem();
    }

    public void UpdateItem()
    {
        // If no product matches the key, nothing is filled in and clicks are ignored.
        if (_bankData == null || _productData == null)
        {
            return;
        }

        amount.text = _bankData.moneyCount.ToString();
        price.text = _productData.LocalizedPrice;

        icon.mainTexture = Resources.Load(GetIconPath()) as Texture;

        // The line stays hidden until the owning block calls RefreshLine.
        NGUITools.SetActive(line.gameObject, false);
    }

    private string GetIconPath()
    {
        // Positions above 6 share the last icon name, so position 9 gives bank_pos6.
        var iconName = "bank_pos" + Mathf.Min(_posNumber, 6);
        return string.Format("{0}/{1}", ImageDefinitions.PathToBank, iconName);
    }

    public void RefreshLine()
    {
        NGUITools.SetActive(line.gameObject, _showLine);
    }

    private IEnumerator UpdateLine()
    {
        yield return null;
        NGUITools.SetActive(line.gameObject, false);
    }

    public void OnBtnClick()
    {
        if (_bankData == null || _productData == null)
        {
            return;
        }

        BankController.Get.PurchaseMoney(_productData.id);
    }
}
