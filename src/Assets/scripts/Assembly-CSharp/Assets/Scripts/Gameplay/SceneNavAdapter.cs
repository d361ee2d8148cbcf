/*
 * Provides parameterless navigation methods, for UI events to call, over the scene manager from
 * GameController. The manager is fetched lazily on first use and then cached. The continue methods
 * choose the next scene in order: a pending bonus, then a queued after-level cartoon, then the
 * related map.
 */
using UnityEngine;

namespace game {
    public class SceneNavAdapter : MonoBehaviour {
        private CSceneManager _sceneManager;

        private CSceneManager SceneManager => _sceneManager ??= GameController.Instance.GetSceneManager();
        
        public void MoveToBonusesScene() {
            SceneManager.MoveToScene("BonusScene");
        }

        public void MoveToAwardsScene() {
            SceneManager.MoveToScene("AwardsScene");
        }

        public void MoveToMainMenuScene() {
            SceneManager.MoveToScene("MainMenuScene");
        }

        public void MoveToMainMenuSceneExtras() {
            // The flag is set before loading, so the main menu scene can read it when it starts.
            CMainMenuScene.OpenExtrasOnLoad = true;
            SceneManager.MoveToScene("MainMenuScene");
        }

        public void MoveToCharactersScene() {
            SceneManager.MoveToScene("CharactersScene");
        }

        public void MoveToAllCartoonsScene() {
            SceneManager.MoveToScene("AllCartoons");
        }

        public void RestartCurrentScene() {
            SceneManager.ReloadCurrentScene();
        }

        public void MoveToLatestMapScene() {
            SceneManager.MoveToRelatedMapScene();
        }

        public void MoveToCeMapScene() {
            SceneManager.MoveToCeMapScene();
        }

        /// <summary>
        /// A pending bonus wins over a queued cartoon. The cartoon stays queued, so it still plays
        /// later through ContinueToMapScene.
        /// </summary>
        public void LevelResultContinue() {
            if (GameController.Instance.Profile.HasPendingBonus()) {
                SceneManager.MoveToScene("BonusScene", false);
            }
            else if (!string.IsNullOrEmpty(SceneManager.AfterLevelCartoonScene)) {
                var cartoon = SceneManager.AfterLevelCartoonScene;
                // Cleared before moving, so the cartoon plays only once and later continues go to
                // the map.
                SceneManager.AfterLevelCartoonScene = null;
                SceneManager.MoveToScene(cartoon, false);
            }
            else {
                SceneManager.MoveToRelatedMapScene();
            }
        }

        public void ContinueToMapScene() {
            if (!string.IsNullOrEmpty(SceneManager.AfterLevelCartoonScene)) {
                var cartoon = SceneManager.AfterLevelCartoonScene;
                SceneManager.AfterLevelCartoonScene = null;
                SceneManager.MoveToScene(cartoon, false);
            } else {
                SceneManager.MoveToRelatedMapScene();
            }
        }

        /// <summary>
        /// Returns to the main menu only if the bonus scene was entered from it. From any other
        /// scene it continues as after a level, which may still play a queued cartoon.
        /// </summary>
        public void BackFromBonusScene() {
            if (SceneManager.PreviousSceneName != "MainMenuScene") {
                ContinueToMapScene();
            }
            else {
                MoveToMainMenuScene();
            }
        }
    }
}
