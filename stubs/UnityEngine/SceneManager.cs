// Stand-in for UnityEngine.SceneManagement: scenes are built by the builders the host registered on Engine.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>
    /// LoadScene ignores its mode here, while Unity's Additive keeps the loaded scenes.
    /// </summary>
    public static class SceneManager
    {
        // Like Unity, the scene is swapped at the end of the frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Engine.LoadScene(sceneName, null); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.LoadScene(sceneName, op);
            return op;
        }
    }
}
