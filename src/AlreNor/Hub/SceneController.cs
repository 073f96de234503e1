using UnityEngine;
using UnityEngine.SceneManagement;

namespace AlreNor.Hub
{
    /// <summary>
    /// Loads scenes for the hub, remembering which scene was active when one was opened.
    /// </summary>
    public abstract class ASceneController : MonoBehaviour
    {
        /// <summary>
        /// Build index of the scene that opened the last scene loaded here; null when none did.
        /// </summary>
        protected static int? OpenerScene;

        public static void LoadSceneAsync(string sceneName)
        {
            OpenerScene = SceneManager.GetActiveScene().buildIndex;
            SceneManager.LoadSceneAsync(sceneName);
        }
    }

    /// <summary>
    /// Closes the hub: back to the scene that opened it, or to the build's first scene when it was
    /// loaded directly.
    /// </summary>
    public class SceneController : ASceneController
    {
        public void Close()
        {
            var scene = OpenerScene ?? 0;
            OpenerScene = null;
            SceneManager.LoadScene(scene);
        }
    }
}
