// Stand-in for Tastybits.CamCap (device camera capture): there is no camera here, so every start fails.
using System;
using UnityEngine;

namespace Tastybits.CamCap
{
    public class CameraCaptureUI : MonoBehaviour
    {
        public static CameraCaptureUI instance;

        public void Awake()
        {
            instance = this;
        }

        /// <summary>Asks the device camera to start; with no camera the callback gets false.</summary>
        public void SetActiveAndStartCapture(bool frontFacing, Action<bool> callback)
        {
            Debug.Log("CameraCaptureUI: no camera on this device");
            if (callback != null)
            {
                callback(false);
            }
        }

        public void StopCamera()
        {
            // No capture ever starts, so there is nothing to stop.
        }
    }
}
