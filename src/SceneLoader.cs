using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public static void SLoadScene(int buildIndex)
    {
        SceneManager.LoadScene(buildIndex);
    }
}
