using System;
using System.Collections.Generic;
using engine.events;

namespace engine.unity
{
    /// <summary>
    /// Keeps the shown windows in show order (the last one is active) and announces the first shown
    /// and the last hidden window; also relays game events (GameEvent) to their listeners.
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

        /// <summary>Key: an EventType, or a GameEvent passed to DispatchEvent.</summary>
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

        internal void Add(BaseWindow window)
        {
            Prune();
            _windows.Add(window);
            if (_windows.Count == 1)
            {
                _events.Dispatch(EventType.SHOW_FIRST_WINDOW);
            }
        }

        internal void Remove(BaseWindow window)
        {
            if (_windows.Remove(window))
            {
                Prune();
                if (_windows.Count == 0)
                {
                    _events.Dispatch(EventType.HIDE_LAST_WINDOW);
                }
            }
        }

        /// <summary>Forgets windows destroyed without Hide (scene load).</summary>
        private void Prune()
        {
            _windows.RemoveAll(w => w == null);
        }
    }
}
