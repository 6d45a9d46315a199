/*
 * Shows timed thought bubbles above the ant, each a sprite from allThoughts, and every 33 seconds
 * may pick one at random from an index pool saved in PlayerPrefs. Starting a thought first stops
 * the speech and hint bubbles. Those classes call StopThought when they start, so starting any one
 * of the three bubbles hides the other two. The static canShowBubble flag is false while a thought
 * is on screen. StopThought, the end of a thought and every active-scene change set it back to
 * true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AntBubble : MonoBehaviour
{
    [SerializeField]
    private Transform antTransform;

    [Header("Thoughts")]
    [SerializeField]
    private Animator bubbleAnimator;
    [SerializeField]
    private List<Sprite> allThoughts = new List<Sprite>();
    [SerializeField]
    private SpriteRenderer bubbleContent;
    [SerializeField]
    private SpriteRenderer bubbleParent;
    /// <summary>
    /// Static, so every instance shares it and it keeps its value across scene loads.
    /// </summary>
    public static bool canShowBubble = true;
    /// <summary>
    /// Index into allThoughts of the last random pick, kept static so the no-repeat rule holds
    /// across scenes; -1 means nothing has been picked yet.
    /// </summary>
    public static int lastShownRandomThought = -1;

    [Header("Audio Sources")]
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioClip startAudioClip;
    [SerializeField]
    private AudioClip stopAudioClip;

    [Header("Additional Bubbles")]
    [SerializeField]
    private AntSpeech antSpeech;
    [SerializeField]
    private AntHintsManager antHintsManager;

    private void Awake()
    {
        // StopThought restarts this loop as well, so every stopped or shown thought resets the
        // 33-second wait.
        StartCoroutine(ShowRandomTargetThoughtCoroutine());

        // The handler is removed before it is added, so each Awake keeps one subscription.
        SceneManager.activeSceneChanged -= OnActiveSceneChanged;
        SceneManager.activeSceneChanged += OnActiveSceneChanged;
    }

    private static void OnActiveSceneChanged(Scene arg0, Scene arg1)
    {
        canShowBubble = true;
    }

    private void Update()
    {
        // Copies the ant's local rotation every frame so the bubble turns with the ant.
        bubbleParent.transform.localRotation = antTransform.localRotation;
    }

    private void ShowThought(int index)
    {
        // Clearing every bubble first keeps a new thought from overlapping speech, a hint or an
        // earlier thought.
        StopThought();
        antSpeech.StopSpeech();
        antHintsManager.StopHint();
        StartCoroutine(ShowThoughtCoroutine(index));
    }

    public void StopThought()
    {
        // This also ends the random-thought loop, which is why the loop is started again right
        // after.
        StopAllCoroutines();
        StartCoroutine(ShowRandomTargetThoughtCoroutine());

        bubbleContent.gameObject.SetActive(false);
        // Turning the animator's object off and on resets the animator to its default state, which
        // drops any half-played bubble animation.
        bubbleAnimator.gameObject.SetActive(false);
        bubbleAnimator.gameObject.SetActive(true);
        canShowBubble = true;
    }

    private IEnumerator ShowThoughtCoroutine(int index)
    {
        canShowBubble = false;

        bubbleAnimator.SetTrigger("ShowBubble");
        bubbleContent.sprite = allThoughts[index];
        // The content starts fully transparent and fades in only after the bubble has had time to
        // open.
        bubbleContent.color = new Color(1f, 1f, 1f, 0f);
        bubbleContent.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.2f);

        audioSource.clip = startAudioClip;
        audioSource.Play();

        yield return new WaitForSeconds(0.5f);

        // Alpha rises by the frame time, so the fade takes about one second. The whole thought
        // lasts roughly 0.2 + 0.5 + 1 + 4.5 + 1 + 0.3 = 7.5 seconds.
        while (bubbleContent.color.a < 1f)
        {
            bubbleContent.color = new Color(1f, 1f, 1f, bubbleContent.color.a + Time.deltaTime);
            yield return null;
        }

        yield return new WaitForSeconds(4.5f);

        while (bubbleContent.color.a > 0f)
        {
            bubbleContent.color = new Color(1f, 1f, 1f, bubbleContent.color.a - Time.deltaTime);
            yield return null;
        }

        bubbleContent.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.3f);

        audioSource.clip = stopAudioClip;
        audioSource.Play();

        Debug.Log("Thought Showed");

        canShowBubble = true;
    }
    
    /// <summary>
    /// Stores the random-thought pool as newline-separated indices, so [3, 7] is saved as "3\n7".
    /// An unset key reads back as an empty list because empty pieces are skipped, and a non-numeric
    /// piece makes int.Parse throw.
    /// </summary>
    public static List<int> TargetThoughtsList
    {
        get
        {
            List<int> _targetThoughtsList = new List<int>();

            foreach (string _item in PlayerPrefs.GetString("TargetThoughtsList").Split('\n'))
            {
                if (!string.IsNullOrEmpty(_item))
                {
                    _targetThoughtsList.Add(int.Parse(_item));
                }
            }

            return _targetThoughtsList;
        }
        set
        {
            List<string> _targetThoughtsList = new List<string>();

            foreach (int _item in value)
            {
                _targetThoughtsList.Add(_item.ToString());
            }

            PlayerPrefs.SetString("TargetThoughtsList", string.Join("\n", _targetThoughtsList.ToArray()));
        }
    }

    private IEnumerator ShowRandomTargetThoughtCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(33f);
            ShowRandomTargetThought();
        }
    }

    private void AddThoughtToTargetList(int value)
    {
        // Works on a copy and writes back only when something changes, so the saved pool never
        // holds duplicates.
        List<int> _targetThoughtsList = new List<int>(TargetThoughtsList);

        if (!_targetThoughtsList.Contains(value))
        {
            _targetThoughtsList.Add(value);
            TargetThoughtsList = _targetThoughtsList;
        }
    }

    private void RemoveThoughtFromTargetList(int value)
    {
        // Remove drops one occurrence, and the pool is written back only when the value was
        // present.
        List<int> _targetThoughtsList = new List<int>(TargetThoughtsList);

        if (_targetThoughtsList.Contains(value))
        {
            _targetThoughtsList.Remove(value);
            TargetThoughtsList = _targetThoughtsList;
        }
    }

    private void ShowRandomTargetThought()
    {
        // Runs only when global boolean 31 is true, the pool is not empty and the active scene
        // name contains "_LOCATION". Otherwise the loop simply waits another 33 seconds.
        if (AC.GlobalVariables.GetBooleanValue(31, true) && TargetThoughtsList.Count > 0 && SceneManager.GetActiveScene().name.Contains("_LOCATION"))
        {
            antSpeech.StopSpeech();
            // Because this is called from inside the random loop, StopThought stops that loop and
            // starts a new one, so the next random thought comes 33 seconds from now.
            StopThought();
            antHintsManager.StopHint();

            List<int> _temporaryList = new List<int>(TargetThoughtsList);
            // Avoids repeating the previous pick when there is a choice: with pool [2, 5] and last
            // pick 2, only 5 remains. A pool with one entry can repeat.
            if (_temporaryList.Count > 1 && _temporaryList.Contains(lastShownRandomThought))
            {
                _temporaryList.Remove(lastShownRandomThought);
            }

            // The int overload of Random.Range excludes its upper bound, so any remaining entry
            // can be chosen.
            lastShownRandomThought = _temporaryList[UnityEngine.Random.Range(0, _temporaryList.Count)];

            StartCoroutine(ShowThoughtCoroutine(lastShownRandomThought));
        }
    }
}
