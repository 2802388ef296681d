/*
 * Shows a modal banner whose image is fetched by URL. Show passes in BannerWindowParams. Init
 * builds the URL from the banner's server path, icon name and timestamp, asks ResourcesManager for
 * the texture, registers TextureIsValid with OperationsManager and sends a show event.
 * TextureIsValid swaps the loading animation for the texture, or runs Init again up to two more
 * times. A click opens the banner link and sends a click event, and hiding tells BannerController
 * the display is over.
 */
using UnityEngine;
using engine.operations;
using engine.unity;
using engine.filesystem;
using engine.integrations;

/// <summary>
/// Carries the banner to show; Init reads it back through ShowParams.
/// </summary>
public class BannerWindowParams : WindowShowParameters
{
    public BannerData bannerData;

    public BannerWindowParams(BannerData bannerData_)
    {
        bannerData = bannerData_;
    }
}

[GameWindowParams(BaseGameWindowType.UsefulBannerWindow)]
public class BannerWindow : BaseGameWindow
{
    public UIButton CloseBtn;
    public UITexture BannerTexture;
    public GameObject animation;

    private TextureAssetFile file;

    private static BannerWindow _instance = null;
    public static BannerWindow Get
    {
        get { return _instance; }
    }

    public static bool IsShowWindow
    {
        get { return _instance != null && _instance.IsShow; }
    }

    /// <summary>
    /// Counts failed texture checks. OnShow resets it, so each showing gets its own retries.
    /// </summary>
    private int _errorCounter;
    private BannerData _bannerData;

    public static void Show(BannerWindowParams showParams)
    {
        if (_instance != null)
        {
            return;
        }

        BannerWindow window = Load("BannerWindow") as BannerWindow;
        window.Params.queueType = WindowQueue.Type.New;
        window.Params.needFader = true;
        window.Params.isModal = true;
        window.Params.allowTouchOutside = false;
        window.InternalShow(showParams);
    }

    public static void HideWindow()
    {
        if (!IsShowWindow)
        {
            return;
        }
        _instance.Hide();
    }

    public override void OnShow()
    {
        base.OnShow();
        _instance = this;
        _errorCounter = 0;
        Init();
    }

    public override void OnHide()
    {
        // BannerController is notified before the instance is cleared.
        BannerController.Get.OnAdShowComplete();
        _instance = null;
        base.OnHide();
    }

    private void Init()
    {
        // The texture stays hidden, with the animation running, until the file reports it is
        // loaded.
        BannerTexture.gameObject.SetActive(false);
        var data = ShowParams as BannerWindowParams;
        _bannerData = data.bannerData;

        string fileName = _bannerData.iconName;
        string path = _bannerData.serverPath;
        uint ts = _bannerData.ts;
        // The timestamp goes into both the query string and the FileName. For example, path srv,
        // icon a.png and ts 12 give srv/a.png?ts=12.
        string url = path + "/" + fileName + "?ts=" + ts;
        var desFileName = new FileName(fileName, ts, url);
        file = (TextureAssetFile)ResourcesManager.Get.Load<TextureAssetFile>(desFileName);
        OperationsManager.Get.Add(TextureIsValid);

        IntegrationBannerShowEvent.Get.BannerName = path + "/" + fileName;
        IntegrationsManager.Get.SendEvent(IntegrationBannerShowEvent.Get);
    }

    private void TextureIsValid()
	{
        if (file != null && file.IsLoaded)
		{
			BannerTexture.gameObject.SetActive(true);
            BannerTexture.mainTexture = file.Texture;
			animation.SetActive(false);
		}
        else
		{
            // Pre-increment: failures 1 and 2 trigger a retry, and the third stops. Init therefore
            // runs at most three times per showing, and each run sends the show event again.
            if ((++_errorCounter) < 3)
			{
                OperationsManager.Get.Add(Init);
			}
		}
	}
    public void OnBannerClick()
	{
        Application.OpenURL(_bannerData.navigateUrl);

        string fileName = _bannerData.iconName;
        string path = _bannerData.serverPath;
        IntegrationBannerClickEvent.Get.BannerName = path + "/" + fileName;
        IntegrationsManager.Get.SendEvent(IntegrationBannerClickEvent.Get);
	}

}
