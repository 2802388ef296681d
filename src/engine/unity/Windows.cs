using System;
using System.Reflection;
using engine.events;
using UnityEngine;

namespace engine.unity
{
    /// <summary>
    /// Base class of the data a window is shown with (its ShowParams).
    /// </summary>
    public class WindowShowParameters
    {
    }

    public static class WindowQueue
    {
        public enum Type
        {
            New,
            Top
        }
    }

    /// <summary>
    /// How a window is shown; set by its Show before InternalShow.
    /// </summary>
    public sealed class WindowParameters
    {
        public bool needFader;
        /// <summary>
        /// A press outside the window while it is the active one hides it.
        /// </summary>
        public bool allowTouchOutside;
        /// <summary>
        /// A modal window is never hidden by a press outside it.
        /// </summary>
        public bool isModal;
        public WindowQueue.Type queueType;
    }

    /// <summary>
    /// A window: a prefab from Resources/Prefabs/Windows put under the UI root, kept by
    /// WindowController while shown and destroyed when hidden.
    /// </summary>
    public abstract class BaseWindow : MonoBehaviour
    {
        private readonly WindowParameters _params = new WindowParameters();

        public WindowParameters Params { get { return _params; } }
        public object ShowParams { get; private set; }
        public bool IsShow { get; private set; }

        public static BaseWindow Load(string name)
        {
            var prefab = (GameObject)Resources.Load("Prefabs/Windows/" + name);
            var go = Instantiate(prefab, ScreenController.Get.UiRoot.transform);
            go.name = name;
            go.SetActive(true);
            return go.GetComponent<BaseWindow>();
        }

        public void InternalShow(object showParams = null)
        {
            ShowParams = showParams;
            IsShow = true;
            WindowController.Get.Add(this);
            OnShow();
        }

        /// <summary>
        /// Runs OnHide, drops the window from WindowController and destroys its object.
        /// </summary>
        public void Hide()
        {
            if (!IsShow)
            {
                return;
            }
            IsShow = false;
            OnHide();
            WindowController.Get.Remove(this);
            Destroy(gameObject);
        }

        public abstract void OnShow();

        public abstract void OnHide();

        /// <summary>
        /// Hides the active window on a press that NGUI finds outside it, when its Params allow it.
        /// </summary>
        protected virtual void Update()
        {
            if (!IsShow || !Params.allowTouchOutside || Params.isModal || !Input.GetMouseButtonDown(0)
                || WindowController.Get.ActiveWindow != this)
            {
                return;
            }
            GameObject pressed = UICamera.currentTouch.pressed;
            if (pressed == null || !pressed.transform.IsChildOf(transform))
            {
                Hide();
            }
        }
    }

    /// <summary>
    /// Names a window class's type for BaseGameWindow.Subscribe.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class GameWindowParamsAttribute : Attribute
    {
        public readonly BaseGameWindowType type;

        public GameWindowParamsAttribute(BaseGameWindowType type)
        {
            this.type = type;
        }
    }

    public enum BaseGameWindowType
    {
        MESSAGE_WINDOW,
        LOADING_WINDOW,
        NEED_RESOURCE_WINDOW,
        NICK_INPUT_WINDOW,
        DECK_WINDOW,
        BankWindow,
        CatchResultWindow,
        FaderWindow,
        FarmWindow,
        UsefulBannerWindow,
        SteckPanel,
        FIGHT_RESULT_WINDOW,
        GOLD_BAR_RESULT_WINDOW,
        INCUBATOR_ACTION_WINDOW,
        INCUBATOR_WINDOW,
        INVENTORY_WINDOW,
        LEAGUE_WINDOW,
        POKEMON_EVOLUTION_WINDOW,
        POKEMON_INFO_WINDOW,
        PROFILE_WINDOW,
        RATING_WINDOW,
        SEARCH_ENEMY_WINDOW,
        SELECT_POKEMON_FOR_UPGRADE,
        SETTINGS_WINDOW,
        SHOP_WINDOW,
        SKIN_EXPORT_WINDOW
    }

    public sealed class GameWindowEventArg
    {
        public bool IsOpen;
    }

    /// <summary>
    /// A game window whose opening and closing are announced to the listeners of its type, given by
    /// its [GameWindowParams] attribute.
    /// </summary>
    public abstract class BaseGameWindow : BaseWindow
    {
        private static readonly BaseEvent<GameWindowEventArg> _events = new BaseEvent<GameWindowEventArg>();

        public static void Subscribe(BaseGameWindowType type, Action<GameWindowEventArg> handler)
        {
            _events.Subscribe(handler, type);
        }

        public static void Unsubscribe(BaseGameWindowType type, Action<GameWindowEventArg> handler)
        {
            _events.Unsubscribe(handler, type);
        }

        public override void OnShow()
        {
            DispatchState(true);
        }

        public override void OnHide()
        {
            DispatchState(false);
        }

        private void DispatchState(bool isOpen)
        {
            var attribute = GetType().GetCustomAttribute<GameWindowParamsAttribute>();
            if (attribute != null)
            {
                _events.Dispatch(new GameWindowEventArg { IsOpen = isOpen }, attribute.type);
            }
        }
    }
}
