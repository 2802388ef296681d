/*
 * A modal, one-at-a-time window that shows what is missing. The type chooses the creature panel,
 * the essential panel or both, and the params supply the creature id and both amounts. OK only
 * hides it.
 */
using engine.data;
using engine.unity;
using UnityEngine;

public class NeedResourceWindowParams : WindowShowParameters
{
    public enum NeedResourceType
    {
        NEED_MONS,
        NEED_ESSENTIALS,
        NEED_MONS_ESSENTIALS,
    }

    public NeedResourceType type;
    public int needMonId;
    /// <summary>
    /// Copies of needMonId still missing.
    /// </summary>
    public int needMonAmount;
    /// <summary>
    /// Essential still missing.
    /// </summary>
    public int needEssentials;
}

/// <summary>
/// Tells what a training still lacks: copies of the creature, essential, or both.
/// </summary>
[GameWindowParams(BaseGameWindowType.NEED_RESOURCE_WINDOW)]
public class NeedResourceWindow : BaseGameWindow
{
    public GameObject monsContainer;
    public UILabel monTitle;
    public UITexture monIcon;
    public UILabel monAmount;

    public GameObject essentialsContainer;
    public UILabel essentialAmount;

    private static NeedResourceWindow _instance = null;

    public static void Show(NeedResourceWindowParams showParams)
    {
        if (_instance != null)
        {
            // A Show while one window is open is ignored.
            return;
        }

        NeedResourceWindow window = Load("NeedResourceWindow") as NeedResourceWindow;
        window.Params.queueType = WindowQueue.Type.New;
        window.Params.needFader = true;
        window.Params.isModal = true;
        window.Params.allowTouchOutside = false;
        window.InternalShow(showParams);
    }

    public override void OnShow()
    {
        base.OnShow();
        // Set here and cleared in OnHide, so Show refuses new windows for exactly that span.
        _instance = this;

        var prms = ShowParams as NeedResourceWindowParams;
        // NEED_MONS shows only the creature panel and NEED_ESSENTIALS only the essential panel.
        // NEED_MONS_ESSENTIALS differs from both, so it shows both panels.
        bool needMons = prms.type != NeedResourceWindowParams.NeedResourceType.NEED_ESSENTIALS;
        bool needEssentials = prms.type != NeedResourceWindowParams.NeedResourceType.NEED_MONS;
        monsContainer.SetActive(needMons);
        essentialsContainer.SetActive(needEssentials);
        if (needMons)
        {
            // Looked up only when the creature panel shows, so needMonId may stay unset for
            // NEED_ESSENTIALS.
            PixelMonData mon = PixelMonStorageData.Get.GetObjectByKey(prms.needMonId);
            monTitle.text = LocalizationManager.GetTranslate(mon.title);
            monIcon.mainTexture = Resources.Load(mon.iconName) as Texture;
            // An amount of 3 reads "x3".
            monAmount.text = string.Format("x{0}", prms.needMonAmount);
        }
        if (needEssentials)
        {
            essentialAmount.text = prms.needEssentials.ToString();
        }
    }

    public override void OnHide()
    {
        _instance = null;
        base.OnHide();
    }

    /// <summary>
    /// OK carries no callback; it only closes the window.
    /// </summary>
    public void OnOkClick()
    {
        Hide();
    }
}
