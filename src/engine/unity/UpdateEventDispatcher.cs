using UnityEngine;

namespace engine.unity
{
    /// <summary>
    /// Hosts the app-wide per-frame callbacks: MainUpdateOneSecond each second of game time, and
    /// ApplicationQuitUnityEvent on quit.
    /// </summary>
    public sealed class UpdateEventDispatcher : MonoSingleton<UpdateEventDispatcher>
    {
        private float _secondTimer;

        private void Update()
        {
            _secondTimer += Time.deltaTime;
            while (_secondTimer >= 1f)
            {
                _secondTimer -= 1f;
                MainUpdateOneSecond.GlobalDispatch();
            }
        }

        private void OnApplicationQuit()
        {
            ApplicationQuitUnityEvent.GlobalDispatch();
        }
    }
}
