/*
 * Prepares and plays the VideoPlayer's video into a RawImage each time the object is enabled,
 * starting a separate AudioSource alongside it. isPreparing and isPlaying expose the progress to
 * other code.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

public class StreamVideo : MonoBehaviour
{
    public RawImage image;
    [SerializeField] private VideoClip videoClip;
    [SerializeField] private VideoPlayer videoPlayer;
    [SerializeField] private AudioSource audioSource;
    
    [HideInInspector] public bool isPlaying;
    [HideInInspector] public bool isPreparing;

    private void Awake()
    {
    }

    void OnEnable()
    {
        // The flags and any earlier run are reset, so re-enabling restarts from preparation.
        isPreparing = false;
        isPlaying = false;
        StopAllCoroutines();
        StartCoroutine(PlayVideo());
    }

    IEnumerator PlayVideo()
    {
        // The image stays hidden until a video texture exists.
        image.enabled = false;
        // Volume is taken from the pause panel's SFX setting at each start.
        audioSource.volume = PausePanel.SFXVolume;
        audioSource.Pause();
        videoPlayer.Prepare();
        isPreparing = true;

        while (!videoPlayer.isPrepared)
        {
            //Wait until video is prepared
            yield return null;
        }

        yield return new WaitForSeconds(0.1f);
        
        Debug.Log("Done Preparing Video");
        isPreparing = false;

        //Assign the Texture from Video to RawImage to be displayed
        image.texture = videoPlayer.texture;

        //Play Video
        image.enabled = true;
        videoPlayer.Play();
        audioSource.Play();
        isPlaying = true;

        Debug.Log("Playing Video");

        // isPlaying stays true until the player stops, checked once per frame.
        while (videoPlayer.isPlaying)
        {
            yield return null;
        }

        isPlaying = false;
        Debug.Log("Done Playing Video");
    }
}
