using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace engine.unity
{
    /// <summary>
    /// Runs actions handed over from other threads on the main thread, in the next frame.
    /// </summary>
    public sealed class UnityThreadHelper : MonoSingleton<UnityThreadHelper>
    {
        private static readonly ConcurrentQueue<Action> _queue = new ConcurrentQueue<Action>();

        public static void EnsureHelper()
        {
            Get.РаботайБлядь();
        }

        public static void Dispatch(Action action)
        {
            _queue.Enqueue(action);
        }

        private void Update()
        {
            Action action;
            while (_queue.TryDequeue(out action))
            {
                action();
            }
        }
    }
}
