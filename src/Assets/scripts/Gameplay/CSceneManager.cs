/*
 * Loads scenes by name through Unity's SceneManager and remembers the scene being left, with
 * shortcuts for the two map scenes. ReloadCurrentScene leaves PreviousSceneName unchanged.
 */
using UnityEngine.SceneManagement;

namespace game
{
    public class CSceneManager
    {
        public const string MapSceneName = "MapScene";
        public const string CeMapSceneName = "CEMapScene";

        public string AfterLevelCartoonScene { get; set; }
        public string PreviousSceneName { get; private set; }

        public void MoveToScene(string sceneName)
        {
            MoveToScene(sceneName, true);
        }

        /// <summary>The flag asks for the loading screen, which is the engine's to show.</summary>
        public void MoveToScene(string sceneName, bool showLoadingScreen)
        {
            // Read before LoadScene, so it names the scene being left.
            PreviousSceneName = SceneManager.GetActiveScene().name;
            SceneManager.LoadScene(sceneName);
        }

        public void MoveToRelatedMapScene()
        {
            MoveToScene(MapSceneName);
        }

        public void MoveToCeMapScene()
        {
            MoveToScene(CeMapSceneName);
        }

        public void ReloadCurrentScene()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
}
