/*
 * Forwards a given URL to Application.OpenURL, callable from UI events.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour
{
    public void _OpenURL(string url)
    {
        Application.OpenURL(url);
    }
}
