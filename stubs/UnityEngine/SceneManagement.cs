// Stand-in for the Unity engine (UnityEngine.SceneManagement): single-mode scene loads that run the builders registered with StandIn.RegisterScene.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Loads on the next frame; isDone is set once the scene's builder has run.
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.QueueSceneLoad(sceneName);
    }
}
