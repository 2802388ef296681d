namespace engine.unity
{
    /// <summary>
    /// The main-thread helper object; the app makes sure it exists at start.
    /// </summary>
    public sealed class UnityThreadHelper : MonoSingleton<UnityThreadHelper>
    {
        public static void EnsureHelper()
        {
            Get.StartWorking();
        }
    }
}
