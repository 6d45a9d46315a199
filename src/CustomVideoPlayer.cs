/*
 * Shows a video player object and notifies OnVideoCutsceneStateChanged with true when playback
 * starts and false when it stops. After a 0.1-second delay it hides an optional second object, and
 * StopVideo shows that object again.
 */
using UnityEngine;

public class CustomVideoPlayer:MonoBehaviour {
    [SerializeField]
    private GameObject videoplayerObject;
    
    [SerializeField]
    private GameObject offWhileVideoPlaying;

    public static UnityEngine.Events.UnityAction<bool> OnVideoCutsceneStateChanged = Utils.EmptyAction;

    private void PlayVideo() {
        OnVideoCutsceneStateChanged(true);
        
        videoplayerObject.SetActive(true);

        StartCoroutine(HideObject());
    }

    private void StopVideo() {
        // A hide still pending from PlayVideo is cancelled, so the object stays shown.
        StopAllCoroutines();
        OnVideoCutsceneStateChanged(false);
        videoplayerObject.SetActive(false);

        if (offWhileVideoPlaying != null) {
            offWhileVideoPlaying.SetActive(true);
        }
    }

    System.Collections.IEnumerator HideObject() {
        // The short delay leaves the other object visible briefly after the video object turns on.
        yield return new WaitForSeconds(0.1f);
        if (offWhileVideoPlaying != null) {
            offWhileVideoPlaying.SetActive(false);
        }
    }
}
