/*
 * Starts asynchronous loads of the Levels, Game and FirstScene scenes by name, each replacing the
 * current scene.
 */
using UnityEngine.SceneManagement;

namespace Game
{
    /// <summary>
    /// Вспомогательный чмкол для загрузки сцен
    /// </summary>
    public static class ScenesManager  {
        public static void LevelsScene() {
            SceneManager.LoadSceneAsync("Levels");
        }
        public static void GameScene() {
            SceneManager.LoadSceneAsync("Game");
        }
        public static void FirstScene() {
            SceneManager.LoadSceneAsync("FirstScene");
        }
    }
}
