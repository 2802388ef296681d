/*
 * Runs the startup sequence behind the loading window. It authenticates, fetches the deploy
 * version, then initialises stored data for that version, reporting progress at 5, 15, 20 and 85.
 * Each network or storage step subscribes handlers on NetworkController or StorageController,
 * starts the request and continues from the completion handler. Errors show a message window whose
 * OK action retries the step. Authentication success and data completion are handed to
 * InitController, and GetDeployVersion, GetCustomSettings and GetTickets are public for other code
 * to start, since nothing here calls them. Every progress update overwrites and dispatches the one
 * shared LoadingProgressEventArgs.CacheEvent.
 */
using System;

using UnityEngine;

using engine.events;
using engine.unity;
using engine.operations;
using engine.helpers;
using engine.data;

//**********************************************************************************************
[ScreenParams(BaseGameScreenType.InitScreen)]
public class InitScreen : BaseGameScreen
{
    //-----------------------------------------
    #region MEMBERS
    //-----------------------------------------

    private static InitScreen _instance;

	private GameObject _initIUI;
	
    //-----------------------------------------
    #endregion//MEMBERS
    //-----------------------------------------
    #region PROPERTIES
    //-----------------------------------------

    public static InitScreen Get { get { return _instance ?? (_instance = new InitScreen()); } }

    //-----------------------------------------
    #endregion//PROPERTIES
    //-----------------------------------------
    #region METHODS
    //-----------------------------------------

    public void Show()
    {
        // Returns early when already active so the screen is not shown a second time.
        if (IsActive) return;

        ScreenController.Get.ShowScreen(_instance);
    }

	/// <summary>
	/// Loads the init UI before starting authentication, keeping the object in _initIUI so Release
	/// can destroy it.
	/// </summary>
	public override void Init()
	{
        base.Init();

        ShowInitingUI();

        InitInputDevice();

        ProcessNetowrk();
	}

	public override void Release()
	{
		GameObject.Destroy(_initIUI);
	}
	
	void ShowInitingUI()
	{
        _initIUI = ScreenController.Get.LoadUI("UIInit", true);
	}

    void InitInputDevice()
    {
    }

    void ProcessNetowrk()
    {
        // Shows the loading window and sets progress to 5 before the first network request.
        LoadingWindow.Show(new LoadingShowParametre(true, true));
        LoadingProgressEventArgs.CacheEvent.progress = 5.0f;
        LoadingProgressEventArgs.CacheEvent.message = "Networking...";
        LoadingProgressEvent.GlobalDispatch(LoadingProgressEventArgs.CacheEvent);

		// The stored server user id falls back to 0 when no value is saved; every request in this
		// class reads it the same way.
		int userId = SharedSettings.Get.GetValue<int>("serverUserId", 0);
		
        // Both handlers are subscribed before ProcessAuth so that a result raised during that call
        // is still received.
        NetworkController.Get.Subscribe(OnAuthComplete, NetworkEventType.AUTH_COMPLETE);
        NetworkController.Get.Subscribe(OnAuthError, NetworkEventType.AUTH_ERROR);
		NetworkController.Get.ProcessAuth(userId);
    }
    
    public void OnAuthComplete(NetworkEventArgs args)
    {
        // Only forwards the result; continuing the startup sequence is left to InitController.
        InitController.Get.OnAuthComplete(args);
    }

    public void OnAuthError(NetworkEventArgs args)
    {
        // Unsubscribes both auth handlers first, because the retry goes through ProcessNetowrk,
        // which subscribes them again.
        UnsubscribeOnAuth();

        string message = string.Empty;
        // The default OK action retries authentication from the start.
        Action onCompleteEvent = () =>
            {
                ProcessNetowrk();
            };
        switch (args.StatusCode)
        {
            // Status code 3 gets the update message and an OK action that opens the URL before
            // retrying; codes 1, 2 and every other value fall through to the generic restart
            // message with a plain retry.
            case 3:
                message = "A new version of the game is available. Please, update an app.";
                onCompleteEvent = () =>
                    {
                        Application.OpenURL("market://details?id=com.example.app");
                        ProcessNetowrk();
                    };
                break;

            case 1:
            case 2:
            default:
                message = "Error during start of the game. Please, restart an app.";
                break;
        }
        // The retry happens only when the user confirms the window; until then no auth handlers
        // are subscribed.
        MessageWindow.Show(new MessageWindowParams(message, string.Empty, string.Empty,
            onCompleteEvent, "OK", null, "CANCEL",
            MessageWindowParams.MessageWndType.MESSAGE_ONLY_TYPE, KeyCode.None, WindowController.GameEvent.UNUSED, -1));
    }

    public void UnsubscribeOnAuth()
    {
        NetworkController.Get.Unsubscribe(OnAuthComplete, NetworkEventType.AUTH_COMPLETE);
        NetworkController.Get.Unsubscribe(OnAuthError, NetworkEventType.AUTH_ERROR);
    }

    public void GetDeployVersion()
    {
        // Progress moves to 15 when the deploy version is requested.
        LoadingProgressEventArgs.CacheEvent.progress = 15.0f;
        LoadingProgressEventArgs.CacheEvent.message = "Get Deploy";
        LoadingProgressEvent.GlobalDispatch(LoadingProgressEventArgs.CacheEvent);

        int userId = SharedSettings.Get.GetValue<int>("serverUserId", 0);
        // Removing any earlier subscription first keeps exactly one handler pair registered when
        // this is called again from the error window's retry.
        UnsubscribeGetDeployVersion();
        NetworkController.Get.Subscribe(OnGetDeployComplete, NetworkEventType.GET_DEPLOY_COMPLETE);
        NetworkController.Get.Subscribe(OnGetDeployError, NetworkEventType.GET_DEPLOY_ERROR);
        NetworkController.Get.ProcessGetDeployVersion(userId);
    }

	void OnGetDeployComplete(NetworkEventArgs args)
	{
		string deploy_version = args.deploy_version;

        UnsubscribeGetDeployVersion();
        // DeployVersion must be set before InitData, which passes it to StorageController.Init as
        // the version of data to load.
        AppVersion.DeployVersion = deploy_version;
        LoadingProgressEventArgs.CacheEvent.progress = 20.0f;
        LoadingProgressEventArgs.CacheEvent.message = "Init Data";
        LoadingProgressEvent.GlobalDispatch(LoadingProgressEventArgs.CacheEvent);
        InitData();
	}
	
    void OnGetDeployError(NetworkEventArgs args)
    {
        // Handlers stay subscribed here; the retry calls GetDeployVersion, which unsubscribes
        // before subscribing again.
        MessageWindow.Show(new MessageWindowParams("Get deploy version error! Try Again", string.Empty, string.Empty,
            () =>
            {
                GetDeployVersion();
            }, "OK", null, "CANCEL",
            MessageWindowParams.MessageWndType.MESSAGE_ONLY_TYPE, KeyCode.None, WindowController.GameEvent.UNUSED, -1));
    }

    public void GetCustomSettings()
    {
        int userId = SharedSettings.Get.GetValue<int>("serverUserId", 0);
        NetworkController.Get.Subscribe(OnGetCustomSettingsComplete, NetworkEventType.GET_SETTINGS_COMPLETE);
        NetworkController.Get.Subscribe(OnGetCustomSettingsError, NetworkEventType.GET_SETTINGS_ERROR);
        NetworkController.Get.ProcessGetCustomSettings(userId);
    }

    void OnGetCustomSettingsComplete(NetworkEventArgs args)
    {
        // Clears the AR block only when the server reports it inactive; a true value leaves
        // IsBlockAR as it was.
        if (!args.isBlockActiveAR)
        {
            AppController.Get.IsBlockAR = false;
        }   
    }

    void OnGetCustomSettingsError(NetworkEventArgs args)
    {

    }
    
    public void GetTickets()
    {
        int userId = SharedSettings.Get.GetValue<int>("serverUserId", 0);
        NetworkController.Get.Subscribe(OnGetTicketsComplete, NetworkEventType.GET_TICKETS_COMPLETE);
        NetworkController.Get.Subscribe(OnGetTicketsError, NetworkEventType.GET_TICKETS_ERROR);
        NetworkController.Get.ProcessGetTickets(userId);
    }

    void OnGetTicketsError(NetworkEventArgs args)
    {
        
    }

    void OnGetTicketsComplete(NetworkEventArgs args)
    {
        TicketsController.Get.ReceivedTicketsData(args.ticketsData);
    }
    
    private void UnsubscribeGetDeployVersion()
    {
        NetworkController.Get.Unsubscribe(OnGetDeployComplete, NetworkEventType.GET_DEPLOY_COMPLETE);
        NetworkController.Get.Unsubscribe(OnGetDeployError, NetworkEventType.GET_DEPLOY_ERROR);
    }
    
    private void InitData()
    {
        // Sets the app state to DATA_INIT before loading; loading errors and init errors both go
        // to the same handler.
        engine.controllers.AppStateController.Get.SetState(engine.controllers.AppStateController.States.DATA_INIT);

        StorageController.Get.Subscribe(InitDataError, StorageController.StatusEvent.LOADING_DATA_ERROR);
        StorageController.Get.Subscribe(InitDataError, StorageController.StatusEvent.INIT_DATA_ERROR);
        StorageController.Get.Subscribe(InitDataComplete, StorageController.StatusEvent.INIT_DATA_COMPLETE);
        
        // Loads data from the given path and scheme name for the deploy version fetched earlier.
        StorageController.Get.Init("static/deploy", "DataScheme", AppVersion.DeployVersion);
    }
    
    private void InitDataError()
    {
        // All three subscriptions are dropped before the retry window, since InitData subscribes
        // them again.
        StorageController.Get.Unsubscribe(InitDataError, StorageController.StatusEvent.LOADING_DATA_ERROR);
        StorageController.Get.Unsubscribe(InitDataError, StorageController.StatusEvent.INIT_DATA_ERROR);
        StorageController.Get.Unsubscribe(InitDataComplete, StorageController.StatusEvent.INIT_DATA_COMPLETE);
        MessageWindow.Show(new MessageWindowParams("Init data error! Try Again", string.Empty, string.Empty,
            () =>
            {
                InitData();
            }, "OK", null, "CANCEL",
            MessageWindowParams.MessageWndType.MESSAGE_ONLY_TYPE, KeyCode.None, WindowController.GameEvent.UNUSED, -1));
    }
    
    void InitDataComplete()
    {
        // Progress jumps to 85 once data is initialised; the handlers are removed before
        // InitController continues, so a later storage init does not call back into this screen.
        LoadingProgressEventArgs.CacheEvent.progress = 85.0f;
        LoadingProgressEventArgs.CacheEvent.message = "Start Game";
        LoadingProgressEvent.GlobalDispatch(LoadingProgressEventArgs.CacheEvent);

        StorageController.Get.Unsubscribe(InitDataError, StorageController.StatusEvent.LOADING_DATA_ERROR);
        StorageController.Get.Unsubscribe(InitDataError, StorageController.StatusEvent.INIT_DATA_ERROR);
        StorageController.Get.Unsubscribe(InitDataComplete, StorageController.StatusEvent.INIT_DATA_COMPLETE);
        InitController.Get.OnInitDataComplete();
    }

    //-----------------------------------------
    #endregion//METHODS
    //-----------------------------------------
}
