/*
 * Shows a speech bubble sprite from allSpeeches over the ant for a fixed time, with a sound as it
 * opens and as it closes. Starting speech stops the thought and hint bubbles first. StopSpeech,
 * which those classes call, ends any running speech at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AntSpeech : MonoBehaviour
{
    [SerializeField]
    private Transform antTransform;

    [Header("Speech")]
    [SerializeField]
    private List<Sprite> allSpeeches = new List<Sprite>();
    [SerializeField]
    private SpriteRenderer speechContent;
    [SerializeField]
    private Transform speechParent;
    /// <summary>
    /// Static and reset to true on every active-scene change; each Awake replaces the one handler.
    /// </summary>
    public static bool canShowSpeech = true;

    [Header("Audio Sources")]
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioClip startAudioClip;
    [SerializeField]
    private AudioClip stopAudioClip;

    [Header("Additional Bubbles")]
    [SerializeField]
    private AntBubble antBubble;
    [SerializeField]
    private AntHintsManager antHintsManager;

    private void Awake()
    {
        SceneManager.activeSceneChanged -= OnActiveSceneChanged;
        SceneManager.activeSceneChanged += OnActiveSceneChanged;
    }

    private static void OnActiveSceneChanged(Scene arg0, Scene arg1)
    {
        canShowSpeech = true;
    }

    private void Update()
    {
        // Keeps the bubble turned with the ant every frame.
        speechParent.transform.localRotation = antTransform.localRotation;
    }

    private void ShowSpeech(int index)
    {
        StopSpeech();
        antBubble.StopThought();
        antHintsManager.StopHint();
        StartCoroutine(ShowSpeechCoroutine(index));
    }

    private IEnumerator ShowSpeechCoroutine(int index)
    {
        canShowSpeech = false;

        // The index must be within allSpeeches, or the lookup throws.
        speechContent.sprite = allSpeeches[index];
        speechContent.transform.localScale = Vector3.zero;
        speechContent.gameObject.SetActive(true);

        audioSource.clip = startAudioClip;
        audioSource.Play();

        // The bubble shows for 3.7 + 0.6 = 4.3 seconds, and the closing sound plays 0.6 seconds
        // before it hides.
        yield return new WaitForSeconds(3.7f);
        
        audioSource.clip = stopAudioClip;
        audioSource.Play();

        yield return new WaitForSeconds(0.6f);

        speechContent.gameObject.SetActive(false);

        Debug.Log("Speech Showed");

        canShowSpeech = true;
    }

    public void StopSpeech()
    {
        // Stopping the coroutine skips its last step, so the flag is reset here instead.
        StopAllCoroutines();
        speechContent.gameObject.SetActive(false);
        canShowSpeech = true;
    }
}
