/*
 * Modal settings window with a fader: it toggles music, sounds and joystick side, clears the cache
 * and shows a support id. Init sets each on/off object pair from the current state, and every
 * toggle handler flips the state and then reruns Init, so the pairs stay in step.
 */
using engine.helpers;
using engine.unity;
using UnityEngine;
using Object = UnityEngine.Object;

[GameWindowParams(BaseGameWindowType.SETTINGS_WINDOW)]
public class SettingsWindow : BaseGameWindow 
{
	#region window properties

    /// <summary>
    /// Init shows exactly one object of each on/off pair, driven by the current setting.
    /// </summary>
    public GameObject MusicOn;
    public GameObject MusicOFF;
    public GameObject SoundsOn;
    public GameObject SoundsOFF;

    public GameObject JoistickLeft;
    public GameObject JoistickRight;

    public UILabel SupportId;

    #endregion

	#region singleton

    private static SettingsWindow _instance = null;

    public static SettingsWindow Get
    {
        get{return _instance;}
    }

    public static bool IsShowWindow
    {
        get { return _instance != null && _instance.IsShow; }
    }

    #endregion

    #region show/hide

    public static void Show()
    {
        if (_instance != null)
        {
            return;
        }

        SettingsWindow window = Load("SettingsWindow") as SettingsWindow;
        window.Params.queueType = WindowQueue.Type.New;
        window.Params.needFader = true;
        window.Params.isModal = true;
        window.Params.allowTouchOutside = false;
        window.InternalShow(null);
    }

    public static void HideWindow()
    {
        if (!IsShowWindow)
        {
            return;
        }

        _instance.Hide();
    }

	#endregion

	#region override methods

    public override void OnShow()
    {
        base.OnShow();
        _instance = this;

        Init();
    }

    public override void OnHide()
    {
        _instance = null;

        base.OnHide();   
    }

    #endregion

    #region private methods

    private void Init()
    {
        MusicOn.gameObject.SetActive(SoundsController.PlayMusic);
        MusicOFF.gameObject.SetActive(!SoundsController.PlayMusic);
        SoundsOn.gameObject.SetActive(SoundsController.PlaySounds);
        SoundsOFF.gameObject.SetActive(!SoundsController.PlaySounds);

        JoistickLeft.gameObject.SetActive(UserController.Get.CurrentUser.settings.joistickPosition == JoisticPosition.LEFT);
        JoistickRight.gameObject.SetActive(UserController.Get.CurrentUser.settings.joistickPosition == JoisticPosition.RIGHT);
        // Read from shared settings under serverUserId, with 0 as the default.
        SupportId.text = SharedSettings.Get.GetValue("serverUserId", 0).ToString();
    }

	#endregion

	#region UI events
    public void OnClearCacheBtnClick()
    {
        // The cache is cleared first, then the confirmation message is shown.
        ASMController.Get.ClearCache();
        MessageWindow.Show(new MessageWindowParams(LocalizationManager.GetTranslate("window.profile.clear_cache_text"), 
                                                   LocalizationManager.GetTranslate("window.profile.clear_cache_title"),
                                                   string.Empty,
                                                   null,
                                                   "OK",
                                                   null,
                                                   "CANCEL",
                                                   MessageWindowParams.MessageWndType.MESSAGE_ONLY_TYPE,
                                                   KeyCode.None,
                                                   WindowController.GameEvent.UNUSED));

    }

    public void OnSoundsButtonClick()
    {
        // The flip goes through SoundsController, and Init then redraws the on/off pairs.
        SoundsController.PlaySounds = !SoundsController.PlaySounds;
        Init();
    }

    public void OnMusicButtonClick()
    {
        SoundsController.PlayMusic = !SoundsController.PlayMusic;
        Init();
    }

    public void OnJoistickClick()
    {
        // Switches LEFT to RIGHT; any other stored value, including RIGHT, becomes LEFT.
        UserController.Get.SetJoistickPosition(UserController.Get.CurrentUser.settings.joistickPosition == JoisticPosition.LEFT ? JoisticPosition.RIGHT : JoisticPosition.LEFT);
        Init();
        // The map's joystick is moved only when the map UI exists.
        if (UIMap.Get != null)
        {
            UIMap.Get.ResetJoistickPosition();
        }
    }

	#endregion
}
