using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Описывает переключения AR камеры и отображения ее в UI
/// </summary>
public class UIAR : MonoBehaviour
{
    public int Height { get { return Container.height; } }
    public int Width { get { return Container.width; } }

    public static int CameraFPSStatic;
    public static int CameraHeightStatic = 0;

    public UIWidget Container;

    public GameObject ButtonBack;
    public GameObject ButtonCameraOn;
    public GameObject ButtonCameraOff;
    public GameObject ButtonCameraPhoto;
    public GameObject ButtonCameraPhotoOff;
    public GameObject ButtonCameraScreenShot;

    public UISprite photoSprite;

    [HideInInspector]
    public Camera perspectiveCamera;
    public Transform perspectiveCameraCT
    {
        get
        {
            if (_perspectiveCameraCT == null)
            {
                _perspectiveCameraCT = perspectiveCamera.transform;
            }
            return _perspectiveCameraCT;
        }
    }
    [HideInInspector]
    public GameObject bkg;
    [HideInInspector]
    public GameObject objectContainer;
    [HideInInspector]
    public Canvas circleCanvas;

    protected const string CatchPrefab = "Prefabs/PokemonCatcherField/PokemonCatcherField";

    protected GameObject mainGameObject;
    public Transform MainObjectTransform { get
        {
            if (cachedMainObjectTransform == null)
            {
                cachedMainObjectTransform = mainGameObject.transform;
            }
            return cachedMainObjectTransform;
        } }

    protected GameObject CatchField;
    protected PokemonCatchField pokemonCatchField;

    protected UnityEngine.UI.RawImage photoTexture;
    protected Tastybits.CamCap.CameraCaptureUI cameraCaptureUI;

    protected Vector3 cameraStartRotation;
    protected bool noCamera;
    protected bool cameraStarting;
    protected bool snapshotActive;
    protected bool cameraActive;
    private Transform _perspectiveCameraCT;

    private float cameraStartingTime;
    public virtual bool gyroWithoutCamera { get { return false; } }

    private Transform cachedMainObjectTransform;

    private List<GameObject> _hidedObjects = new List<GameObject>();

    public virtual float globalYshift { get { return -10000; } }
    public virtual float CircleZPosition { get { return 2.4f; } }

    private float uiRootHeight;
    public float ScreenCoef { get { return CameraHeight / UIRootHeight; } }
    public float TanCameraView
    { 
        get
        {
            if (tanCameraView == 0)
            {
                tanCameraView = Mathf.Tan(perspectiveCamera.fieldOfView / 2f * Mathf.Deg2Rad);
            }
            
            return tanCameraView;
        }
    }

    private float tanCameraView;

    public float CameraHeight
    {
        get
        {
            return TanCameraView * CircleZPosition * 2;
        }
    }

    public float UIRootHeight
    {
        get
        {
            if (uiRootHeight == 0)
            {
                uiRootHeight = ScreenController.Get.UiRoot.GetComponent<UIRoot>().activeHeight;
            }
            return uiRootHeight;
        }
    }

    public void Init()
    {
        ScreenController.Get.UiRoot.transform.GetComponentInChildren<UICamera>().allowMultiTouch = false;
        HideUnnecessaryObjects();

        GameObject catchField = Resources.Load<GameObject>(CatchPrefab);
        catchField = Instantiate(catchField, new Vector3(0, globalYshift, 0), Quaternion.identity) as GameObject;
        CatchField = catchField;
        
        PokemonCatchField script = catchField.GetComponent<PokemonCatchField>();
        pokemonCatchField = script;

        script.circleCanvas.gameObject.SetActive(false);
        script.pokeball.gameObject.SetActive(false);
        script.pike.gameObject.SetActive(false);
        bkg = script.bkg;
        photoTexture = script.photo;
        cameraCaptureUI = script.cameraCaptureUI.GetComponent<Tastybits.CamCap.CameraCaptureUI>();
        perspectiveCamera = script.myCamera;
        objectContainer = script.pokemonContainer;
        circleCanvas = script.circleCanvas;

        cameraCaptureUI.Awake();
        
        bkg.SetActive(true);
        photoTexture.gameObject.SetActive(false);
        cameraCaptureUI.gameObject.SetActive(false);
        perspectiveCameraCT.localEulerAngles = GyroController.Get.GetStartCameraRotation;
        perspectiveCameraCT.parent.localEulerAngles = GyroController.Get.GetStartCameraParentRotation;
        cameraStartRotation = perspectiveCameraCT.localEulerAngles;

        GyroController.Get.SetCamera(perspectiveCamera.gameObject);

        ButtonCameraOn.SetActive(true);
        ButtonCameraOff.SetActive(false);
        ButtonCameraPhoto.SetActive(false);
        ButtonCameraPhotoOff.SetActive(false);
        ButtonCameraScreenShot.SetActive(false);
        photoSprite.gameObject.SetActive(false);
    }

    public void StartCamera()
    {
        if (AppController.Get.IsBlockAR)
        {
            CameraStartError("[UIAR::Init] AppController.Get.IsBlockAR = true", false);
            return;
        }

        if (UserController.Get.CurrentUser.settings.activeAR) // с первого входа
        {
            perspectiveCamera.enabled = false;
            StartCoroutine(InitCameraOnStart());
        }
        else
        {
            if (gyroWithoutCamera)
            {
                GyroController.Get.active = true;
                GyroController.Get.Update();
                Vector3 cameraAngles = perspectiveCameraCT.rotation.eulerAngles;
                objectContainer.transform.localEulerAngles = new Vector3(0, cameraAngles.y, 0);
                InitCameraVirtual();
                ButtonCameraOn.SetActive(true);
            }
        }
    }

    // вызывается из GameWindow, произошел выход из окна
    public virtual void OnHide()
    {
        ScreenController.Get.UiRoot.transform.GetComponentInChildren<UICamera>().allowMultiTouch = true;

        ShowHidedObjects();

        ShopWindow.OnHideEvent -= OnHideShopWindow;
    }

    // вызывается из конструктора AREncounterWindow::InitUI()
    public virtual void ShowUI()
    {
        ButtonBack.SetActive(true);
        if (!noCamera)
        {
            if (cameraActive)
            {
                ButtonCameraOff.SetActive(true);
            }
            else
            {
                ButtonCameraOn.SetActive(true);
            }
        }
    }

    // вызывается из конструктора AREncounterWindow::InitUI()
    public virtual void HideUI()
    {
        ButtonCameraOn.SetActive(false);
        ButtonCameraOff.SetActive(false);
        ButtonCameraPhoto.SetActive(false);
        ButtonCameraPhotoOff.SetActive(false);
        ButtonBack.SetActive(false);
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        if (cameraStarting)
        {
            cameraStartingTime += Time.deltaTime;
            if (cameraStartingTime >= 3)
            {
                cameraStartingTime = 0;
                cameraStarting = false;
                CameraStartError("[UIAR::InitCamera] camera start ERROR3", true);
            }
        }
    }

    private IEnumerator InitCameraOnStart()
    {
        InitCamera();
        yield return null;
    }

    public void InitCamera()
    {
        cameraStarting = true;
        cameraStartingTime = 0;
        try
        {
            ButtonCameraOn.SetActive(false);
            ButtonCameraOff.SetActive(false);
            ButtonCameraPhotoOff.SetActive(false);
            ButtonCameraPhoto.SetActive(false);

            cameraCaptureUI.gameObject.SetActive(true);
            GyroController.Get.active = true;
            GyroController.Get.Update();
            Vector3 cameraAngles = perspectiveCameraCT.rotation.eulerAngles;
            objectContainer.transform.localEulerAngles = new Vector3(0, cameraAngles.y, 0);

            InitCameraVirtual();
            cameraActive = true;
            snapshotActive = false;

            Tastybits.CamCap.CameraCaptureUI.instance.SetActiveAndStartCapture(false, (ok) =>
            {
                bkg.SetActive(false);
                photoTexture.gameObject.SetActive(false);
                perspectiveCamera.enabled = true;
                cameraStarting = false;

                InitCameraCallbackAll();
                if (!ok)
                {
                    CameraStartError("[UIAR::InitCamera] camera start ERROR1", true);
                    InitCameraCallbackError();
                }
                else
                {
                    ButtonCameraOff.SetActive(true);
                    InitCameraCallbackSuccess();
                }
            });
        }
        catch
        {
            CameraStartError("[UIAR::InitCamera] camera start ERROR2", true);
        }
    }

    public virtual void InitCameraVirtual()
    {
    }
    public virtual void InitCameraCallbackAll()
    {
    }
    public virtual void InitCameraCallbackSuccess()
    {
    }
    public virtual void InitCameraCallbackError()
    {
    }

    /// <summary>
    /// Закрываем камеру, если не получилось ее запустить
    /// </summary>
    public virtual void CameraStartError(string msg, bool save = true)
    {
        bkg.SetActive(false);
        photoTexture.gameObject.SetActive(false);
        perspectiveCamera.enabled = true;
        noCamera = true;
        CameraOff(save);
    }

    // вызывается из ScreenController.Get.UiRoot.AR.OnCameraOnBtnClick
    public virtual void CameraOn()
    {
        UserController.Get.SetActiveAR(true);
        InitCamera();
    }

    // вызывается из ScreenController.Get.UiRoot.AR.OnCameraOffBtnClick
    public virtual void CameraOff(bool save = true)
    {
        ButtonCameraOn.SetActive(!noCamera);
        ButtonCameraOff.SetActive(false);
        ButtonCameraPhoto.SetActive(false);
        ButtonCameraPhotoOff.SetActive(false);
        Tastybits.CamCap.CameraCaptureUI.instance.StopCamera();
        if (!gyroWithoutCamera)
        {
            GyroController.Get.active = false;
            perspectiveCameraCT.localEulerAngles = cameraStartRotation;
        }
        bkg.SetActive(true);
        photoTexture.gameObject.SetActive(false);
        cameraCaptureUI.gameObject.SetActive(false);
        cameraActive = false;
        snapshotActive = false;
        if (save)
        {
            UserController.Get.SetActiveAR(false);
        }
    }

    // вызывается из ScreenController.Get.UiRoot.AR.OnCameraPhotoBtnClick
    public virtual void CameraPhotoOn()
    {
        HideUI();
        ButtonCameraScreenShot.SetActive(true);
        snapshotActive = true;
    }

    // вызывается из ScreenController.Get.UiRoot.AR.OnCameraPhotoOffBtnClick
    public virtual void CameraPhotoOff()
    {
        snapshotActive = false;
        ButtonCameraPhotoOff.SetActive(false);
        ShowUI();
        ButtonCameraScreenShot.SetActive(false);
    }

    private void ScreenShotTakeSuccess()
    {
        ButtonCameraScreenShot.SetActive(true);
    }

    public void OnCameraOnBtnClick()
    {
        CameraOn();
    }
    public void OnCameraOffBtnClick()
    {
        CameraOff();
    }
    public void OnCameraPhotoBtnClick()
    {
        CameraPhotoOn();
    }
    public void OnCameraPhotoOffBtnClick()
    {
        CameraPhotoOff();
    }
    public void OnCameraScreenShotBtnClick()
    {
        ButtonCameraScreenShot.SetActive(false);
        ButtonCameraPhotoOff.SetActive(false);
        StartCoroutine(TakeScreenShotCoroutine());
    }

    private void photoAnim()
    {
        photoSprite.alpha = 0;
        photoSprite.gameObject.SetActive(true);
        TweenAlpha[] ta = photoSprite.gameObject.GetComponents<TweenAlpha>();
        for (int i = 0; i < ta.Length; i++)
        {
            ta[i].enabled = true;
            ta[i].ResetToBeginning();
        }
    }

    private IEnumerator TakeScreenShotCoroutine()
    {
        yield return new WaitForEndOfFrame();
        var myFilename = string.Format("Pixelmon_screenshot_{0}.png", UserController.Get.ScreenShotNum);
        UserController.Get.ScreenShotCounterInc();
        var myDefaultLocation = Application.persistentDataPath + "/" + myFilename;
        var myFolderLocation = "/storage/emulated/0/DCIM/PixelmonGo/";
        var myScreenshotLocation = myFolderLocation + myFilename;

        try
        {
            if (!System.IO.Directory.Exists(myFolderLocation))
                System.IO.Directory.CreateDirectory(myFolderLocation);
        }
        catch (Exception)
        {
        }
        try
        {
            Application.CaptureScreenshot(myFilename);
        }
        catch (Exception)
        {
        }
        photoAnim();
        yield return StartCoroutine(MoveScreenShotCoroutine(myDefaultLocation, myScreenshotLocation));
    }

    private IEnumerator MoveScreenShotCoroutine(string myDefaultLocation, string myScreenshotLocation)
    {
        yield return null;

        int counter = 0;
        bool fileExist = false;
        while (true)
        {
            counter++;
            if (counter > 30)
            {
                break;
            }
            if (System.IO.File.Exists(myDefaultLocation))
            {
                fileExist = true;
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }
        if (!fileExist)
        {
            ButtonCameraScreenShot.SetActive(true);
            yield break;
        }

        try
        {
            System.IO.File.Move(myDefaultLocation, myScreenshotLocation);
        }
        catch (Exception)
        {
            ButtonCameraScreenShot.SetActive(true);
            yield break;
        }
        try
        {
#if UNITY_ANDROID
        using (AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject joActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaObject joContext = joActivity.Call<AndroidJavaObject>("getApplicationContext"))                // can get Context this way
                {
                    using (AndroidJavaClass jcMediaScannerConnection = new AndroidJavaClass("android.media.MediaScannerConnection"))
                    {
                        using (AndroidJavaClass jcEnvironment = new AndroidJavaClass("android.os.Environment"))
                        {
                            using (AndroidJavaObject externalStorageDirectory = jcEnvironment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
                            {
                                jcMediaScannerConnection.CallStatic("scanFile", joContext, new string[] { myScreenshotLocation }, null, null);
                            }
                        }
                    }
                }
            }
        }
#endif
        }
        catch (Exception)
        {
        }
        ScreenShotTakeSuccess();
    }

    private void HideUnnecessaryObjects()
    {
        _hidedObjects.Clear();

        var gameObjects = GameObject.FindGameObjectsWithTag("osm.tile");
        if (gameObjects != null && gameObjects.Length > 0)
        {
            foreach (var obj in gameObjects)
            {
                if (obj.activeSelf)
                {
                    obj.SetActive(false);
                    _hidedObjects.Add(obj);
                }
            }
        }

        MapPointSpawnController.enablemobs = false;
    }
    private void ShowHidedObjects()
    {
        foreach (var obj in _hidedObjects)
        {
            obj.SetActive(true);
        }

        _hidedObjects.Clear();

        MapPointSpawnController.enablemobs = true;
    }

    public void OnHideShopWindow()
    {
        ShopWindow.OnHideEvent -= OnHideShopWindow;
        Container.gameObject.SetActive(true);
    }
}
