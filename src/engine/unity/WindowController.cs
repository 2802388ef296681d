using System;
using System.Collections.Generic;
using engine.events;

namespace engine.unity
{
    /// <summary>
    /// Keeps the shown windows in show order (the last one is active), keeps FaderWindow behind the
    /// windows that need it, and announces the first shown and the last hidden window; also relays
    /// game events (GameEvent) to their listeners.
    /// </summary>
    public sealed class WindowController
    {
        public enum EventType
        {
            SHOW_FIRST_WINDOW,
            HIDE_LAST_WINDOW
        }

        public enum GameEvent
        {
            UNUSED,
            IN_FIGHT
        }

        private static WindowController _instance;

        private readonly List<BaseWindow> _windows = new List<BaseWindow>();
        private readonly BaseEvent _events = new BaseEvent();

        public static WindowController Get
        {
            get { return _instance ?? (_instance = new WindowController()); }
        }

        public BaseWindow ActiveWindow
        {
            get
            {
                Prune();
                return _windows.Count > 0 ? _windows[_windows.Count - 1] : null;
            }
        }

        /// <summary>
        /// Key: an EventType, or a GameEvent passed to DispatchEvent.
        /// </summary>
        public void Subscribe<TKey>(Action handler, TKey key)
        {
            _events.Subscribe(handler, key);
        }

        public void DispatchEvent(GameEvent gameEvent)
        {
            _events.Dispatch(gameEvent);
        }

        public void ForceHideAllWindow()
        {
            Prune();
            for (int i = _windows.Count - 1; i >= 0; i--)
            {
                if (i < _windows.Count)
                {
                    _windows[i].Hide();
                }
            }
        }

        /// <summary>
        /// A window that needs the fader brings FaderWindow up first, so the fader lies behind it.
        /// </summary>
        internal void Add(BaseWindow window)
        {
            Prune();
            if (window.Params.needFader && !(window is FaderWindow))
            {
                FaderWindow.Show();
            }
            _windows.Add(window);
            if (_windows.Count == 1)
            {
                _events.Dispatch(EventType.SHOW_FIRST_WINDOW);
            }
        }

        /// <summary>
        /// When the last window that needs the fader hides, FaderWindow hides too (and its own
        /// Remove announces the last hidden window).
        /// </summary>
        internal void Remove(BaseWindow window)
        {
            if (_windows.Remove(window))
            {
                Prune();
                if (window.Params.needFader && FaderWindow.IsShowWindow
                    && !_windows.Exists(w => w.Params.needFader && !(w is FaderWindow)))
                {
                    FaderWindow.HideWindow();
                }
                else if (_windows.Count == 0)
                {
                    _events.Dispatch(EventType.HIDE_LAST_WINDOW);
                }
            }
        }

        /// <summary>
        /// Forgets windows destroyed without Hide (scene load).
        /// </summary>
        private void Prune()
        {
            _windows.RemoveAll(w => w == null);
        }
    }
}
