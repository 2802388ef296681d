using System;
using System.Collections.Generic;
using engine.unity;
using UnityEngine;

public class DeckWindowParams : WindowShowParameters
{
    public enum DeckWndType
    {
        /// <summary>
        /// Opened from the fight window, whose team follows the deck.
        /// </summary>
        FIGHT,
    }

    /// <summary>
    /// Runs after each change of the deck.
    /// </summary>
    public Action callback;

    public DeckWindowParams(DeckWndType type_, Action callback_)
    {
        callback = callback_;
    }
}

/// <summary>
/// The saved deck and the other owned creatures. A click on a deck card takes it out of the deck;
/// a click on another card puts it in, in place of the last one when the deck is full.
/// </summary>
[GameWindowParams(BaseGameWindowType.DECK_WINDOW)]
public class UIDeck : BaseGameWindow
{
    public const int DeckSize = 3;

    public UITable deckTable;
    public UITable monsTable;
    public DeckItem template;

    private readonly List<DeckItem> _items = new List<DeckItem>();

    private static UIDeck _instance = null;

    public static UIDeck Get
    {
        get { return _instance; }
    }

    public static bool IsShowWindow
    {
        get { return _instance != null && _instance.IsShow; }
    }

    public static void Show(DeckWindowParams showParams)
    {
        if (_instance != null)
        {
            return;
        }

        UIDeck window = Load("UIDeck") as UIDeck;
        window.Params.queueType = WindowQueue.Type.New;
        window.Params.needFader = true;
        window.Params.isModal = true;
        window.Params.allowTouchOutside = false;
        window.InternalShow(showParams);
    }

    public override void OnShow()
    {
        base.OnShow();
        _instance = this;
        NGUITools.SetActive(template.gameObject, false);
        Fill();
    }

    public override void OnHide()
    {
        _instance = null;
        base.OnHide();
    }

    public void OnCloseClick()
    {
        Hide();
    }

    private void Fill()
    {
        foreach (DeckItem item in _items)
        {
            NGUITools.SetActive(item.gameObject, false);
            Destroy(item.gameObject);
        }
        _items.Clear();

        List<PixelMonData> deck = UserController.Get.GetSavedPixelmonDeck();
        foreach (PixelMonData data in deck)
        {
            AddItem(deckTable, data, true);
        }
        foreach (PixelMonData data in UserPixelmonController.Get.GetUserPixelMons())
        {
            if (!deck.Contains(data))
            {
                AddItem(monsTable, data, false);
            }
        }
        deckTable.Reposition();
        monsTable.Reposition();
    }

    private void AddItem(UITable table, PixelMonData data, bool inDeck)
    {
        GameObject go = NGUITools.AddChild(table.gameObject, template.gameObject);
        // Named by creature id, so a card can be addressed by name.
        go.name = "mon_" + data.id;
        DeckItem item = go.GetComponent<DeckItem>();
        item.SetData(data, OnItemClick, inDeck);
        NGUITools.SetActive(go, true);
        _items.Add(item);
    }

    private void OnItemClick(PixelMonData data)
    {
        var deck = new List<int>();
        foreach (PixelMonData mon in UserController.Get.GetSavedPixelmonDeck())
        {
            deck.Add(mon.id);
        }
        if (!deck.Remove(data.id))
        {
            if (deck.Count >= DeckSize)
            {
                deck.RemoveAt(DeckSize - 1);
            }
            deck.Add(data.id);
        }
        UserController.Get.SavePixelmonDeck(deck, true);
        Fill();

        var prms = ShowParams as DeckWindowParams;
        if (prms.callback != null)
        {
            prms.callback();
        }
    }
}
