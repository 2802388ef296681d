/*
 * Bootstraps the app singleton. Init sets the server info, then configures frame rate, helper
 * threads, settings, screen, sound and connection checks. It then either starts the init screen
 * or, if InitAppComponentFail was called beforehand, shows a reload dialog. ReloadApp clears that
 * failure flag, hides every window, broadcasts a reload event and loads the Init scene.
 */
using engine.controllers;
using engine.events;
using engine.helpers;
using engine.network;
using engine.system;
using engine.unity;


using UnityEngine;
using UnityEngine.SceneManagement;

public sealed class AppController : BaseAppController {
    /// <summary>
    /// Set by InitAppComponentFail and read once, at the end of InitAppComponent.
    /// </summary>
    bool _initFail = false;

	private bool _blockAR = true;

	public bool IsBlockAR {
		get {
			return this._blockAR;
		}
		set {
			this._blockAR = value;
		}
	}

	public static AppController Get {
        // Instance lives in BaseAppController; the as-cast yields null if it holds some other
        // subclass.
        get { return (Instance ?? (Instance = new AppController())) as AppController; }
    }

    public override void Init()
    {
        // InitNetwork must run first, because InitAppComponent reads SrvInfo.AppKey.
        InitNetwork();
        InitAppComponent();
    }

    public void InitNetwork() {
        // IP определяет адрес сервера на котором работает игра
        SrvInfo = new ServerInfo("http://server.game.example",
          "YOUR_LOGIN",
          "YOUR_PASSWORD",
          "custom_settings",
          "ticket", "YOUR_APP_KEY");
    }


    private void InitAppComponent() {
        // Unity ignores targetFrameRate while vSync is on, so vSync is switched off first. iOS is
        // then capped at 30 fps and other systems at 60.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = ISystemInfo.Get.SystemType == SYSTEM_TYPE.IOS ? 30 : 60;
        // инициализация менеджера потоков
        UnityThreadHelper.EnsureHelper();
        // запускаем обработчик событий
        UpdateEventDispatcher.Get.StartWorking();
      
        // инициализация конфигурационных параметров
        SharedSettings.Get.Init(SrvInfo.AppKey);
        // сбрасываем параметры камеры игрока
        ScreenController.Reset();
        // инициализация контроллера аудио эффектов
        SoundsController.Init();
        // Запуск проверки Интернет соединения
        CheckInternetConnectionController.Get.StartWorking();
        if (_initFail) {
            // Both the confirm and the cancel action reload the app.
            MessageWindow.Show(new MessageWindowParams(LocalizationManager.GetTranslate("ui.init_error.text"),
                  LocalizationManager.GetTranslate("ui.init_error.title"),
                  string.Empty,
                  ReloadApp,
                  LocalizationManager.GetTranslate("ui.init_error.reload"),
                    ReloadApp,
                    "CANCEL",
                    MessageWindowParams.MessageWndType.MESSAGE_ONLY_TYPE
                    ));
        } else {
            AppStateController.Get.SetState(AppStateController.States.APP_INIT_COMPLETE);
            InitScreen.Get.Show();
        }

        
    }

    public void InitAppComponentFail() {
        _initFail = true;
    }

    public override void ReloadApp() {
        _initFail = false;
        WindowController.Get.ForceHideAllWindow();
        ReloadGameEvent.GlobalDispatch();

        SceneManager.LoadScene("Init");
    }
}
