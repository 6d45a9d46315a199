/*
 * Gives each subclass T a lazily found static instance. The first Instance read searches the scene
 * and caches the result; if none exists it logs a warning and returns null.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                // A destroyed cached object compares equal to null in Unity, so the search runs
                // again.
                instance = (T) FindObjectOfType(typeof(T));
                if (instance == null)
                { 
                    Debug.LogWarning("An instance of " + typeof(T) + " is needed in the scene, but there is none.");
                }
            }

            return instance;
        }
    }
}
