using System;
using System.Collections.Generic;
using UnityEngine;

namespace engine.unity
{
    /// <summary>
    /// Global handlers that belong to the loaded scene: every list is cleared when the scene's objects
    /// are destroyed (scene load, or PlayerLoop.Reset in tests).
    /// </summary>
    public static class DependScene
    {
        private static readonly List<Action> _clearers = new List<Action>();
        private static SceneMarker _marker;

        internal static void Register(Action clear)
        {
            _clearers.Add(clear);
        }

        /// <summary>
        /// A scene object whose destruction marks the end of the scene.
        /// </summary>
        internal static void EnsureMarker()
        {
            if (_marker == null)
            {
                _marker = new GameObject("DependSceneMarker").AddComponent<SceneMarker>();
            }
        }

        private static void ClearAll()
        {
            foreach (var clear in _clearers)
            {
                clear();
            }
        }

        private sealed class SceneMarker : MonoBehaviour
        {
            private void OnDestroy()
            {
                ClearAll();
            }
        }
    }

    /// <summary>
    /// Handler list of the loaded scene.
    /// </summary>
    internal sealed class SceneHandlers<T> where T : Delegate
    {
        private readonly List<T> _list = new List<T>();

        public SceneHandlers()
        {
            DependScene.Register(_list.Clear);
        }

        public void Add(T handler)
        {
            DependScene.EnsureMarker();
            _list.Add(handler);
        }

        public void Remove(T handler)
        {
            _list.RemoveAll(h => h.Equals(handler));
        }

        public List<T> Take()
        {
            return new List<T>(_list);
        }
    }

    /// <summary>
    /// Scene-bound global event without arguments; TEvent names the event.
    /// </summary>
    public class DependSceneEvent<TEvent>
    {
        private static readonly SceneHandlers<Action> _handlers = new SceneHandlers<Action>();

        public static void GlobalSubscribe(Action handler, bool once = false)
        {
            _handlers.Add(handler);
        }

        public static void GlobalUnsubscribe(Action handler)
        {
            _handlers.Remove(handler);
        }

        public static void GlobalDispatch()
        {
            foreach (var handler in _handlers.Take())
            {
                handler();
            }
        }
    }

    /// <summary>
    /// Scene-bound global event with an argument of type TArgs.
    /// </summary>
    public class DependSceneEvent<TEvent, TArgs>
    {
        private static readonly SceneHandlers<Action<TArgs>> _handlers = new SceneHandlers<Action<TArgs>>();

        public static void GlobalSubscribe(Action<TArgs> handler, bool once = false)
        {
            _handlers.Add(handler);
        }

        public static void GlobalUnsubscribe(Action<TArgs> handler)
        {
            _handlers.Remove(handler);
        }

        public static void GlobalDispatch(TArgs args)
        {
            foreach (var handler in _handlers.Take())
            {
                handler(args);
            }
        }
    }

    /// <summary>
    /// Raised by UpdateEventDispatcher when the application quits.
    /// </summary>
    public sealed class ApplicationQuitUnityEvent : DependSceneEvent<ApplicationQuitUnityEvent> { }

    /// <summary>
    /// Raised by the app just before it reloads the Init scene.
    /// </summary>
    public sealed class ReloadGameEvent : DependSceneEvent<ReloadGameEvent> { }

    /// <summary>
    /// Raised once a second of game time by UpdateEventDispatcher.
    /// </summary>
    public sealed class MainUpdateOneSecond : DependSceneEvent<MainUpdateOneSecond> { }
}
