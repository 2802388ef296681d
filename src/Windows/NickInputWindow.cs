/*
 * Modal window for changing the player's nick. It opens prefilled with the current nick, saves a
 * trimmed non-blank entry through UserController and then closes. The player can cancel only when
 * the params allow it.
 */
using engine.unity;

public class NickInputWindowParams : WindowShowParameters
{
    /// <summary>
    /// Whether the player may leave without setting a nick.
    /// </summary>
    public bool cancelable;
}

[GameWindowParams(BaseGameWindowType.NICK_INPUT_WINDOW)]
public class NickInputWindow : BaseGameWindow
{
    public UIInput nickInput;
    public UIButton cancelBtn;

    private static NickInputWindow _instance = null;

    public static void Show(NickInputWindowParams showParams)
    {
        if (_instance != null)
        {
            return;
        }

        NickInputWindow window = Load("NickInputWindow") as NickInputWindow;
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

        nickInput.value = UserController.Get.CurrentUser.user.nick;
        // The cancel button is hidden for non-cancelable params, and OnCancelClick checks the flag
        // again.
        NGUITools.SetActive(cancelBtn.gameObject, ((NickInputWindowParams)ShowParams).cancelable);
    }

    public override void OnHide()
    {
        _instance = null;
        base.OnHide();
    }

    /// <summary>
    /// A blank nick is refused and the window stays.
    /// </summary>
    public void OnOkClick()
    {
        // A null value counts as empty. "  abc " is saved as "abc", and input of only spaces is
        // refused.
        string nick = nickInput.value == null ? string.Empty : nickInput.value.Trim();
        if (nick.Length == 0)
        {
            return;
        }
        // Saved before hiding, so the window closes only once the change has been handed over.
        UserController.Get.ChangeNick(nick);
        Hide();
    }

    public void OnCancelClick()
    {
        if (((NickInputWindowParams)ShowParams).cancelable)
        {
            Hide();
        }
    }
}
