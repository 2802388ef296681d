// Stand-in for UnityEngine (Unity engine API): SceneManagement (LoadScene, sceneLoaded).
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Raised after a LoadScene has destroyed the old scene's objects; the host builds the new scene here.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Inside a frame the load happens after the frame's destroys; outside a frame at once.</summary>
        public static void LoadScene(string sceneName)
        {
            PlayerLoop.pendingScene = sceneName;
            if (!PlayerLoop.inFrame) Apply();
        }

        internal static void Apply()
        {
            string name = PlayerLoop.pendingScene;
            PlayerLoop.pendingScene = null;
            foreach (GameObject go in PlayerLoop.SceneObjects()) if (go.transform.parent == null && !go.keepOnLoad) PlayerLoop.DestroyNow(go);
            sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
        }
    }
}
