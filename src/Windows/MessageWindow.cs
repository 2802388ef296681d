using System;
using engine.unity;
using UnityEngine;

public class MessageWindowParams : WindowShowParameters
{
    public enum MessageWndType
    {
        /// <summary>
        /// OK only; OK hides the window.
        /// </summary>
        MESSAGE_ONLY_TYPE,
        /// <summary>
        /// OK and a close button; close runs the cancel callback.
        /// </summary>
        MESSAGE_ONLY_TYPE_CLOSE,
        /// <summary>
        /// OK and Cancel.
        /// </summary>
        CONFIRM_TYPE,
        /// <summary>
        /// OK only, and OK runs its callback without hiding; only code hides it.
        /// </summary>
        CANNOT_BE_CLOSED,
    }

    public string text;
    public string titleText;
    public string imagePath;
    public Action okBtnCallback;
    public string okBtnText;
    public Action cancelButtonCallback;
    public string cancelBtnText;
    public MessageWndType wndType;

    public MessageWindowParams(string text_, string title_, string imagePath_, Action okCallback_, string okText_,
        Action cancelCallback_, string cancelText_, MessageWndType wndType_, KeyCode okKey_ = KeyCode.None,
        WindowController.GameEvent okGameEvent_ = WindowController.GameEvent.UNUSED, int hideDelay_ = -1)
    {
        text = text_;
        titleText = title_;
        imagePath = imagePath_;
        okBtnCallback = okCallback_;
        okBtnText = okText_;
        cancelButtonCallback = cancelCallback_;
        cancelBtnText = cancelText_;
        wndType = wndType_;
    }
}

[GameWindowParams(BaseGameWindowType.MESSAGE_WINDOW)]
public class MessageWindow : BaseGameWindow
{
    public UILabel title;
    public UILabel text;
    public UITexture image;
    public UILabel okBtnLabel;
    public UIButton cancelBtn;
    public UILabel cancelBtnLabel;
    public UIButton closeBtn;

    private MessageWindowParams _prms;

    private static MessageWindow _instance = null;

    public static MessageWindow Get
    {
        get { return _instance; }
    }

    public static bool IsShowWindow
    {
        get { return _instance != null && _instance.IsShow; }
    }

    /// <summary>
    /// One message at a time: a Show while one is open is ignored.
    /// </summary>
    public static void Show(MessageWindowParams showParams)
    {
        if (_instance != null)
        {
            return;
        }

        MessageWindow window = Load("MessageWindow") as MessageWindow;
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
        _prms = ShowParams as MessageWindowParams;

        title.text = _prms.titleText;
        NGUITools.SetActive(title.gameObject, !string.IsNullOrEmpty(_prms.titleText));
        text.text = _prms.text;
        bool hasImage = !string.IsNullOrEmpty(_prms.imagePath);
        NGUITools.SetActive(image.gameObject, hasImage);
        if (hasImage)
        {
            image.mainTexture = Resources.Load(_prms.imagePath) as Texture;
        }

        okBtnLabel.text = _prms.okBtnText;
        cancelBtnLabel.text = _prms.cancelBtnText;
        bool confirm = _prms.wndType == MessageWindowParams.MessageWndType.CONFIRM_TYPE;
        NGUITools.SetActive(cancelBtn.gameObject, confirm);
        NGUITools.SetActive(cancelBtnLabel.gameObject, confirm);
        NGUITools.SetActive(closeBtn.gameObject, _prms.wndType == MessageWindowParams.MessageWndType.MESSAGE_ONLY_TYPE_CLOSE);
    }

    public override void OnHide()
    {
        _instance = null;
        base.OnHide();
    }

    /// <summary>
    /// Hides the window (unless it can't be closed), then runs the OK callback, which may show
    /// another message.
    /// </summary>
    public void OnOkClick()
    {
        MessageWindowParams prms = _prms;
        if (prms.wndType != MessageWindowParams.MessageWndType.CANNOT_BE_CLOSED)
        {
            Hide();
        }
        if (prms.okBtnCallback != null)
        {
            prms.okBtnCallback();
        }
    }

    /// <summary>
    /// Cancel and close buttons: hide, then run the cancel callback.
    /// </summary>
    public void OnCancelClick()
    {
        if (_prms.wndType == MessageWindowParams.MessageWndType.CANNOT_BE_CLOSED)
        {
            return;
        }
        Hide();
        if (_prms.cancelButtonCallback != null)
        {
            _prms.cancelButtonCallback();
        }
    }
}
