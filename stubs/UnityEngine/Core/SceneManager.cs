// Stand-in for Unity's UnityEngine.SceneManagement namespace, which two of the game's scripts import; the
// game loads no scene itself (the player boots the one scene, Main).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
