/*
 * Shows the player's profile: nickname, skin on a 3D character, pokemon owned out of the total,
 * and cups. Show opens one window at a time that closes on an outside touch. OnShow fills it
 * through Init, hides map names, and subscribes to nick and skin changes and to the
 * upgrade-selection window's open state; OnHide reverses each of these. The character turns by
 * 20-degree tweens and is pushed back in depth while the upgrade-selection window is open.
 */
using DG.Tweening;
using UnityEngine;
using engine.helpers;
using engine.unity;

[GameWindowParams(BaseGameWindowType.PROFILE_WINDOW)]
public class ProfileWindow : BaseGameWindow
{
    #region window properties

    /// <summary>
    /// The export button joins this prefix directly with SkinUrl, without encoding, and opens the
    /// result.
    /// </summary>
    public const string ExportUrl = "http://www.minecraft.net/profile/skin/remote?url=";

    public UILabel title;
    public UILabel pokemonCount;
    public UILabel cupsCount;
    public Transform pers;
    public Transform hat;

    #endregion

    private string SkinUrl = "http://skins.example/skins/TrainerSkin00_small.png";

	#region singleton

    private static ProfileWindow _instance = null;

    public static ProfileWindow Get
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

        ProfileWindow window = Load("ProfileWindow") as ProfileWindow;
        window.Params.needFader = false;
        window.Params.allowTouchOutside = true;
        window.Params.queueType = WindowQueue.Type.Top;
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
        UIMapNamesController.Hide(false);
        UserController.Subscribe(UserController.EventType.USER_NICK_CHANGED, OnUserNickChanged);
        UserController.Subscribe(UserController.EventType.USER_SKIN_CHANGED, OnUserSkinChanged);
        // While the upgrade-selection window is open, OnStateGameWindow moves the character out of
        // its way.
        Subscribe(BaseGameWindowType.SELECT_POKEMON_FOR_UPGRADE, OnStateGameWindow);
    }

    public override void OnHide()
    {
        _instance = null;
        base.OnHide();

        UIMapNamesController.Show();

        UserController.Unsubscribe(UserController.EventType.USER_NICK_CHANGED, OnUserNickChanged);
        UserController.Unsubscribe(UserController.EventType.USER_SKIN_CHANGED, OnUserSkinChanged);
        Unsubscribe(BaseGameWindowType.SELECT_POKEMON_FOR_UPGRADE, OnStateGameWindow);
    }

    #endregion

    #region private methods

    private void Init()
    {
        // Both handlers ignore their argument, so null performs the first fill.
        OnUserNickChanged(null);
        OnUserSkinChanged(null);

        int realPixelmonCount = UserPixelmonController.Get.GetUserPixelMons().Count;
        int pixelmonCount = SettingsController.Get.PixelmonsCnt;
        // The translated format receives the owned count first and the total second, e.g. 12 and
        // 150.
        pokemonCount.text = string.Format(LocalizationManager.GetTranslate("window.profile.mon_count"), realPixelmonCount, pixelmonCount);

        cupsCount.text = UserController.Get.CurrentUser.user.cups.ToString();
        // Forces the parent positioner to lay out again after the cup text changed width.
        cupsCount.transform.parent.GetComponent<ObjectHorizontalPositioner>().ForceUpdate();


        bool isWideScreen = ScreenController.Get.IsWideScreen;
        // Wide screens place the model higher and smaller (y 120, scale 700) than others (y 30,
        // scale 1000); z -300 matches the depth OnStateGameWindow restores.
        pers.localPosition = isWideScreen ? new Vector3(0, 120, -300) : new Vector3(0, 30, -300);
        pers.localScale = isWideScreen ? new Vector3(700, 700, 700) : new Vector3(1000, 1000, 1000);
    }

    private void OnUserNickChanged(UserController.EventData eventData)
    {
        title.text = UserController.Get.CurrentUser.user.nick;
    }

    private void OnUserSkinChanged(UserController.EventData eventData)
    {
        SkinData skin = UserController.Get.GetActiveSkin();
        var path = string.Format("{0}/{1}", ImageDefinitions.PathToSkins, skin.skinName);
        var texture = Resources.Load<Texture>(path);
        // The hat shows only if the skin uses one and custom content does not hide the cap.
        hat.gameObject.SetActive(skin.useHat && !CustomContentController.Get.hideCap);
        pers.SetTextureRecursive(texture);
    }

    private void OnStateGameWindow(GameWindowEventArg args)
    {
        Vector3 localPosition = pers.localPosition;
        // z is 2000 while the other window is open and returns to -300 when it closes.
        localPosition.z = args.IsOpen ? 2000 : -300;
        pers.localPosition = localPosition;
    }

	#endregion

	#region UI events
    public void OnSkinExportButtonClick()
    {
        string url = ExportUrl + SkinUrl;
        Application.OpenURL(url);
    }

    public void OnChangeNickClick()
    {
        NickInputWindow.Show(new NickInputWindowParams{cancelable = true});
    }

    public void OnChangeSkinClick()
    {
        SkinExportWindow.Show();
    }

    public void OnLeftRotate()
    {
        // The target is 20 degrees from the current angle, tweened over 0.5 seconds, so presses
        // during a tween start from a mid-tween angle.
        Vector3 endValue = pers.eulerAngles;
        endValue.y += 20;
        DOTween.To(() => pers.eulerAngles, r => pers.eulerAngles = r, endValue, 0.5f);
    }

    public void OnRightRotate()
    {
        Vector3 endValue = pers.eulerAngles;
        endValue.y -= 20;
        DOTween.To(() => pers.eulerAngles, r => pers.eulerAngles = r, endValue, 0.5f);
    }
	#endregion
}
