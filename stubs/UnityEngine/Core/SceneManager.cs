// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager: LoadScene(name) destroys the current scene
// and builds <dataPath>/Scenes/<name>.scene (see SceneFile.cs). Called during a frame, it happens at the
// end of that frame, as Unity loads a scene in the next frame.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.RequestSceneLoad(sceneName);
        }
    }
}
