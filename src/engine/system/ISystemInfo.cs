using UnityEngine;

namespace engine.system
{
    public enum SYSTEM_TYPE
    {
        ANDROID,
        IOS,
        OTHER
    }

    /// <summary>
    /// What the game needs to know about the device, read from Unity.
    /// </summary>
    public sealed class ISystemInfo
    {
        private static ISystemInfo _instance;

        public static ISystemInfo Get
        {
            get { return _instance ?? (_instance = new ISystemInfo()); }
        }

        public SYSTEM_TYPE SystemType
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.Android: return SYSTEM_TYPE.ANDROID;
                    case RuntimePlatform.IPhonePlayer: return SYSTEM_TYPE.IOS;
                    default: return SYSTEM_TYPE.OTHER;
                }
            }
        }

        /// <summary>
        /// Under 1 GB of video memory (none at all without a GPU) or 2 GB of RAM.
        /// </summary>
        public bool IsLowDevice
        {
            get { return SystemInfo.graphicsMemorySize < 1024 || SystemInfo.systemMemorySize < 2048; }
        }
    }
}
