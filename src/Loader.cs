/*
 * Switches scenes through a loading screen: Load records the target and opens LoadingScreen, and
 * LoaderCallback later opens the recorded target.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public static class Loader
{
    private static Scene targetScene;

    public enum Scene
    {
        WelcomePage,
        LootablesPage,
        AllItemsPage,
        LoadingScreen,
    }

    public static void Load(Scene targetScene)
    {
        Loader.targetScene = targetScene;

        // Scene names must equal the enum member names, since ToString yields them.
        SceneManager.LoadScene(Scene.LoadingScreen.ToString());
        Debug.Log("Here");
    }

    public static void LoaderCallback()
    {
        Debug.Log("Here2");
        SceneManager.LoadScene(targetScene.ToString());
        Debug.Log("Here3");
    }
}
