/*
 * Polls network availability in the component's Update and raises INTERNET_APPEARED or
 * INTERNET_LOST through a static keyed event. It raises an event only when the result differs from
 * the last one seen.
 */
using System;
using System.Net.NetworkInformation;
using engine.events;

namespace engine.unity
{
    /// <summary>
    /// Once started, checks every second whether a network is up and announces each change.
    /// </summary>
    public sealed class CheckInternetConnectionController : MonoSingleton<CheckInternetConnectionController>
    {
        public enum EventType
        {
            INTERNET_APPEARED,
            INTERNET_LOST
        }

        private static readonly BaseEvent _events = new BaseEvent();

        /// <summary>
        /// Starts as connected, so a device that starts offline gets INTERNET_LOST on the first
        /// check, while one that starts online gets nothing.
        /// </summary>
        private bool _isConnected = true;
        private float _nextCheck;

        public static void Subscribe<T>(T eventType, Action handler)
        {
            _events.Subscribe(handler, eventType);
        }

        public static void Unsubscribe<T>(T eventType, Action handler)
        {
            _events.Unsubscribe(handler, eventType);
        }

        private void Update()
        {
            // _nextCheck starts at 0, so the first Update checks at once; later checks wait one
            // second of scaled game time.
            _nextCheck -= UnityEngine.Time.deltaTime;
            if (_nextCheck > 0f)
            {
                return;
            }
            _nextCheck = 1f;
            bool isConnected = NetworkInterface.GetIsNetworkAvailable();
            if (isConnected != _isConnected)
            {
                _isConnected = isConnected;
                _events.Dispatch(isConnected ? EventType.INTERNET_APPEARED : EventType.INTERNET_LOST);
            }
        }
    }
}
