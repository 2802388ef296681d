/*
 * Builds one block of bank purchase items. Init picks an item template by the screen's aspect
 * ratio, clones one item per bank position from BankController into the table, and sizes the
 * container to fit the rows. A coroutine then waits a frame, resizes the collider, repositions the
 * table and, one frame later, applies each item's divider line. The line flags are stored in
 * SetData and take effect only in that last step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BankBlock : MonoBehaviour
{
    public UIWidget container;
    public UITable blockTable;
    public BankItem itemTemplate_9x16;
    public BankItem itemTemplate_3x4;
    public BankItem itemTemplate_10x16;

    /// <summary>
    /// Picks the layout from height/width. Ratios of 16/9 or more use the 9x16 template, ratios
    /// from 16/10 up to 16/9 use the 10x16 one, and anything lower uses the 3x4 one. For example,
    /// width 1536 and height 2048 give 1.33, so the 3x4 template is used.
    /// </summary>
    private BankItem getItemTemplate
    {
        get
        {
            float deviceRatio = Screen.height * 1f / (Screen.width * 1f);
            float screenRatio = 16f / 9f;
            if (deviceRatio < screenRatio)
            {
                if (deviceRatio >= 16f / 10f)
                {
                    return itemTemplate_10x16;
                }
                return itemTemplate_3x4;
            }
            return itemTemplate_9x16;
        }
    }

    private List<BankItem> _items = new List<BankItem>();

    public void Init(int blockNumber)
    {
        // The templates stay inactive so that only the clones are visible; each clone is switched
        // on below.
        NGUITools.SetActive(gameObject, true);
        NGUITools.SetActive(itemTemplate_9x16.gameObject, false);
        NGUITools.SetActive(itemTemplate_3x4.gameObject, false);
        NGUITools.SetActive(itemTemplate_10x16.gameObject, false);

        var banks = BankController.Get.GetBankPositions();
        int positionsAmount = banks.Count;
        for (var b = 0; b < positionsAmount; b++)
        {
            var newItemObj = NGUITools.AddChild(blockTable.gameObject, getItemTemplate.gameObject);
            newItemObj.name = string.Format("item_{0}", b + 1);
            var bankItem = newItemObj.GetComponent<BankItem>();

            NGUITools.SetActive(newItemObj.gameObject, true);

            // Positions are 1-based, and the line flag is false in the first column. With 3
            // columns, items 0, 3 and 6 get no line.
            bankItem.SetData(banks[b], b + 1, b % blockTable.columns > 0);
            _items.Add(bankItem);
        }

        var padding = (int)blockTable.padding.y;
        // The row count is positions/3 rounded up, so 7 positions give 3 rows. The height is
        // rows*(item height+padding), plus one padding above and one below.
        container.height = (getItemTemplate.container.height + padding) * (positionsAmount / 3 + (positionsAmount % 3 == 0 ? 0 : 1)) + padding * 2;
        StartCoroutine(ResizeCollider());
    }

    private IEnumerator ResizeCollider()
    {
        // Waits a frame so the new children are in place before the collider is resized and the
        // table repositioned. The second wait delays the line display one more frame after
        // Reposition.
        yield return null;
        container.ResizeCollider();
        blockTable.Reposition();
        yield return null;
        foreach (var item in _items)
        {
            item.RefreshLine();
        }
    }
}
