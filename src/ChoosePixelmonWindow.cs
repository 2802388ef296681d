/*
 * Lists the player's owned creatures that are neither in the saved deck nor in an exception list,
 * and lets the player pick one. Each entry is a DeckItem cloned from a hidden template, and it
 * receives the caller's callback. One window at a time is tracked through a static instance that
 * is set on load and cleared on hide.
 */
using System;
using System.Collections.Generic;
using engine.unity;
using UnityEngine;

public class ChoosePixelmonWindowParams : WindowShowParameters
{
  /// <summary>
  /// This callback is handed to every DeckItem, which decides when to call it with the chosen
  /// creature.
  /// </summary>
  public Action<PixelMonData> okBtnCallback;
  public List<PixelmonFightData> exceptionList;
  /// <summary>
  /// When set, its combat power is given to each entry through SetCpToCmp.
  /// </summary>
  public PixelmonFightData pixelmonToSwitch;

  public ChoosePixelmonWindowParams(List<PixelmonFightData> exceptionList_, Action<PixelMonData> okBtnCallback_ = null, PixelmonFightData pixelmonToSwitch_ = null)
  {
    this.okBtnCallback = okBtnCallback_;
    this.exceptionList = exceptionList_;
    this.pixelmonToSwitch = pixelmonToSwitch_;
  }
}

public class ChoosePixelmonWindow : BaseGameWindow
{
  private List<DeckItem> _items = new List<DeckItem>();
  public UIScrollView scroll;
  public UITable table;
  public DeckItem template;
  public UILabel timer;
  private int _itemCount;
  private int _time;
  private static ChoosePixelmonWindow _instance;

  public static ChoosePixelmonWindow Get
  {
    get
    {
      return ChoosePixelmonWindow._instance;
    }
  }

  /// <summary>
  /// Does nothing while an instance exists; unlike CatchResultWindow, the instance is assigned
  /// right at load.
  /// </summary>
  public static void Show(ChoosePixelmonWindowParams showParams = null)
  {
    if (ChoosePixelmonWindow._instance != null)
      return;
    ChoosePixelmonWindow._instance = BaseWindow.Load("ChoosePixelmonWindow") as ChoosePixelmonWindow;
    ChoosePixelmonWindow._instance.Params.queueType = WindowQueue.Type.New;
    ChoosePixelmonWindow._instance.Params.needFader = true;
    ChoosePixelmonWindow._instance.Params.isModal = true;
    ChoosePixelmonWindow._instance.Params.allowTouchOutside = false;
    ChoosePixelmonWindow._instance.InternalShow(showParams);
  }

  public override void OnShow()
  {
    // The list is filled before base.OnShow runs.
    this.Init();
    base.OnShow();
  }

  public override void OnHide()
  {
    base.OnHide();
    ChoosePixelmonWindow._instance = null;
  }

  /// <summary>
  /// ShowParams must be a ChoosePixelmonWindowParams, because its fields are read with no null
  /// check. Creatures already in the saved deck or in exceptionList are left out.
  /// </summary>
  protected virtual void Init()
  {
    ChoosePixelmonWindowParams showParams = this.ShowParams as ChoosePixelmonWindowParams;
    // The template is kept inactive so that it never shows up as an entry itself; only its clones
    // are activated.
    NGUITools.SetActive(this.template.gameObject, false);
    List<PixelMonData> userPixelMons = UserPixelmonController.Get.GetUserPixelMons();
    List<PixelMonData> savedPixelmonDeck = UserController.Get.GetSavedPixelmonDeck();
    foreach (PixelMonData data in userPixelMons)
    {
      if (!savedPixelmonDeck.Contains(data) && !showParams.exceptionList.Exists(f => f.pixelMon.id == data.id))
      {
        GameObject itemObject = NGUITools.AddChild(this.table.gameObject, this.template.gameObject);
        // Entries are named from a running counter padded to three digits, so 7 becomes "007". The
        // counter is never reset on this instance.
        itemObject.name = string.Format("{0:000}", this._itemCount++);
        DeckItem deckItem = itemObject.GetComponent<DeckItem>();
        deckItem.SetData(data, showParams.okBtnCallback, false);
        if (showParams.pixelmonToSwitch != null)
          deckItem.SetCpToCmp(showParams.pixelmonToSwitch.level.combatPower);
        this._items.Add(deckItem);
        NGUITools.SetActive(itemObject, true);
      }
    }
    // After filling, the table is laid out and the scroll view is set back to its top.
    this.table.Reposition();
    this.scroll.ResetPosition();
    this.scroll.verticalScrollBar.value = 0.0f;
  }
}
