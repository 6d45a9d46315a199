/*
 * Loads the scene at the given build index through SceneManager, replacing the current scene.
 */
using UnityEngine.SceneManagement;

public static class SceneLoader
{
    public static void SLoadScene(int buildIndex)
    {
        SceneManager.LoadScene(buildIndex);
    }
}
