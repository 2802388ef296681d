using System;
using System.Reflection;
using engine.events;
using UnityEngine;

namespace engine.unity
{
    /// <summary>
    /// Screen types; a type numbered 100 or more blocks map input while shown.
    /// </summary>
    public enum BaseGameScreenType
    {
        /// <summary>
        /// Not a screen: BaseGameScreen.Subscribe with None hears every screen.
        /// </summary>
        None = 0,
        MapScreen = 1,
        InitScreen = 100,
        CatchScreen = 101,
        PersScreen = 102,
        KillCamScreen = 103,
        MiningScreen = 104
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ScreenParamsAttribute : Attribute
    {
        public readonly BaseGameScreenType type;

        public ScreenParamsAttribute(BaseGameScreenType type)
        {
            this.type = type;
        }
    }

    /// <summary>
    /// One screen of the game; ScreenController shows one at a time. Overrides of Init call
    /// base.Init() first.
    /// </summary>
    public abstract class BaseGameScreen
    {
        private static readonly BaseEvent _events = new BaseEvent();

        public bool IsActive { get; internal set; }

        /// <summary>
        /// From the class's [ScreenParams] attribute; None without one.
        /// </summary>
        public BaseGameScreenType ScreenType
        {
            get
            {
                var attribute = GetType().GetCustomAttribute<ScreenParamsAttribute>();
                return attribute != null ? attribute.type : BaseGameScreenType.None;
            }
        }

        /// <summary>
        /// Hears the screens of a type being shown; None hears every screen.
        /// </summary>
        public static void Subscribe(BaseGameScreenType type, Action handler)
        {
            _events.Subscribe(handler, type);
        }

        public static void Unsubscribe(BaseGameScreenType type, Action handler)
        {
            _events.Unsubscribe(handler, type);
        }

        public virtual void Init()
        {
            IsActive = true;
        }

        /// <summary>
        /// Frees what Init made; called when another screen replaces this one.
        /// </summary>
        public abstract void Release();

        internal void DispatchShown()
        {
            _events.Dispatch(ScreenType);
            _events.Dispatch(BaseGameScreenType.None);
        }
    }

    /// <summary>
    /// Shows one screen at a time and owns the UI root: a "UIRoot" GameObject (UIRoot) with a child
    /// camera (Camera + UICamera), made on demand in the loaded scene.
    /// </summary>
    public sealed class ScreenController
    {
        private static ScreenController _instance;

        private GameObject _uiRoot;

        public static ScreenController Get
        {
            get { return _instance ?? (_instance = new ScreenController()); }
        }

        /// <summary>
        /// Forgets the active screen (marking it inactive) and the UI root, as after a scene load.
        /// </summary>
        public static void Reset()
        {
            if (_instance != null && _instance.ActiveScreen != null)
            {
                _instance.ActiveScreen.IsActive = false;
            }
            _instance = null;
        }

        public BaseGameScreen ActiveScreen { get; private set; }

        public GameObject UiRoot
        {
            get
            {
                if (_uiRoot == null)
                {
                    _uiRoot = GameObject.Find("UIRoot") ?? CreateUiRoot();
                }
                return _uiRoot;
            }
        }

        /// <summary>
        /// Height over width below 16:9 (portrait), i.e. wider than the layouts' base.
        /// </summary>
        public bool IsWideScreen
        {
            get { return (float)Screen.height / Screen.width < 16f / 9f; }
        }

        /// <summary>
        /// Releases the active screen, then inits the new one and announces it.
        /// </summary>
        public void ShowScreen(BaseGameScreen screen)
        {
            if (ActiveScreen != null)
            {
                ActiveScreen.IsActive = false;
                ActiveScreen.Release();
            }
            ActiveScreen = screen;
            screen.Init();
            screen.DispatchShown();
        }

        /// <summary>
        /// Instantiates Resources/Prefabs/UI/name under the UI root.
        /// </summary>
        public GameObject LoadUI(string name, bool isActive)
        {
            var prefab = (GameObject)Resources.Load("Prefabs/UI/" + name);
            var go = UnityEngine.Object.Instantiate(prefab, UiRoot.transform);
            go.name = name;
            go.SetActive(isActive);
            return go;
        }

        /// <summary>
        /// The pointer's position in UI root units, centred on the screen.
        /// </summary>
        public Vector3 GetUIPosition()
        {
            float scale = (float)UiRoot.GetComponent<UIRoot>().activeHeight / Screen.height;
            Vector3 position = Input.mousePosition;
            return new Vector3((position.x - Screen.width * 0.5f) * scale, (position.y - Screen.height * 0.5f) * scale, 0f);
        }

        /// <summary>
        /// NGUI's setup: root scaled to 2 / activeHeight, orthographic camera of size 1 on the UI layer.
        /// </summary>
        private static GameObject CreateUiRoot()
        {
            var root = new GameObject("UIRoot");
            root.transform.localScale = Vector3.one * (2f / root.AddComponent<UIRoot>().activeHeight);
            var cameraObject = new GameObject("Camera") { layer = LayerMask.NameToLayer("UI") };
            cameraObject.transform.SetParent(root.transform, false);
            var camera = cameraObject.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 1f;
            camera.nearClipPlane = -10f;
            camera.farClipPlane = 10f;
            cameraObject.AddComponent<UICamera>();
            return root;
        }
    }
}
