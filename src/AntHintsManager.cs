/*
 * Shows the next unused hint sprite near the ant, or a countdown to the next hint, and tracks
 * which hints are used up. Hints solved in play go first into the static pending list
 * hintsToRemove. They are written to PlayerPrefs only when the pause event fires or a delayed save
 * succeeds. availableHints is rebuilt from allHints after each change, and its first entry is the
 * hint shown. A cooldown stored as a date string limits how often a new hint appears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AC;
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
class Hint
{
    public Sprite hintSprite;
    public int locationIndex = 1;
}

public class AntHintsManager : Singleton<AntHintsManager>
{
    [SerializeField]
    private Transform antTransform;

    [Header("Hints")]
    [SerializeField]
    private Transform hintParent;
    [SerializeField]
    private SpriteRenderer hintContent;
    [SerializeField]
    private Hotspot hintHotspot;
    [SerializeField]
    private List<Hint> allHints;
    /// <summary>
    /// Static and rebuilt by InitAvailableHint; entry 0 is the hint ShowHintCoroutine displays.
    /// </summary>
    private static List<Hint> availableHints;
    public static bool canShowHint = true;

    [Header("Hints Animator")]
    [SerializeField]
    private Animator hintAnimator;
    [SerializeField]
    private RuntimeAnimatorController hintAnimatorController;
    [SerializeField]
    private RuntimeAnimatorController hintTimeAnimatorController;

    [Header("Hint Timer")]
    [SerializeField]
    private Sprite timeBackground;
    [SerializeField]
    private float timeBeforeNextHint;
    [SerializeField]
    private SpriteText spriteText;

    [Header("Audio Sources")]
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioClip startAudioClip;
    [SerializeField]
    private AudioClip stopAudioClip;

    [Header("Ant Reactions")]
    [SerializeField]
    private List<ScriptableObject> antReactions;

    [Header("Additional Bubbles")]
    [SerializeField]
    private AntSpeech antSpeech;
    [SerializeField]
    private AntBubble antBubble;

    /// <summary>
    /// Static pending removals that outlive the scene. They hold Hint references, which Awake
    /// remaps to this instance's allHints.
    /// </summary>
    private static List<Hint> hintsToRemove = new List<Hint>();

    DateTime HintWillBeAvailableAt {
        get {
            // Saved with DateTime.ToString and parsed back. An unset key gives DateTime.MinValue,
            // so the first hint is available at once.
            return DateTime.Parse(PlayerPrefs.GetString("HintWillBeAvailableAt", DateTime.MinValue.ToString()));
        }
        set {
            PlayerPrefs.SetString("HintWillBeAvailableAt", value.ToString());
        }
    }
    
    /// <summary>
    /// Stored as 1 or 0 and true while unset. It becomes false once the head hint is solved and
    /// stays false until the cooldown runs out.
    /// </summary>
    bool ShouldShowNextHint {
        get { return PlayerPrefs.GetInt("ShouldShowNextHint", 1) == 1; }
        set { PlayerPrefs.SetInt("ShouldShowNextHint", value ? 1 : 0); }
    }

    private void Awake() {
        // Hint has no custom equality, so Contains compares references. Pending entries left by an
        // earlier scene's manager are swapped here for the matching Hint by sprite name. The
        // Contains check stops two pending entries from mapping to the same hint.
        for (int i = 0; i < hintsToRemove.Count; i++) {
            foreach (var hint in allHints) {
                if (!hintsToRemove.Contains(hint) && hintsToRemove[i].hintSprite.name == hint.hintSprite.name) {
                    hintsToRemove[i] = hint;
                    break;
                }
            }
        }
        InitAvailableHint();

        SceneManager.activeSceneChanged -= OnActiveSceneChanged;
        SceneManager.activeSceneChanged += OnActiveSceneChanged;
    }

    private static void OnActiveSceneChanged(Scene arg0, Scene arg1) {
        canShowHint = true;
    }

    private void OnEnable() {
        // OnPause is static, so this listener is paired with the removal in OnDisable.
        CustomEventManager.OnPause.AddListener(OnPauseEvent);
    }

    void OnPauseEvent() {
        // Each used hint is saved under its sprite name plus its index in allHints. For example,
        // sprite "Hint03" at index 2 gives key "Hint032" with value 1.
        foreach (Hint hint in hintsToRemove) {
            PlayerPrefs.SetInt(hint.hintSprite.name + allHints.IndexOf(hint), 1);
        }
        hintsToRemove.Clear();
    }

    private void InitAvailableHint() {
        availableHints = new List<Hint>();
        // Keeps the order of allHints and skips hints that are pending or already saved as used. A
        // missing key reads as 0, which means the hint is still available.
        foreach (var hint in allHints) {
            if (!hintsToRemove.Contains(hint)) {
                if(PlayerPrefs.GetInt(hint.hintSprite.name + allHints.IndexOf(hint)) == 0) {
                    availableHints.Add(hint);
                }
            }
        }
    }

    private void RemoveHint(int index) {
        foreach (Hint hint in availableHints) {
            // Compares the sprite name without "Hint" to the index written with two digits, so
            // RemoveHint(3) matches "Hint03". Only the first match that is neither saved nor
            // pending is queued.
            if (hint.hintSprite.name.Replace("Hint", string.Empty) == index.ToString("D2")) {
                if (PlayerPrefs.GetInt(hint.hintSprite.name + allHints.IndexOf(hint)) == 0 && !hintsToRemove.Contains(hint)) {
                    hintsToRemove.Add(hint);
                    // Solving the hint at the head blocks the next one, so ShowHint shows the
                    // timer until the cooldown runs out.
                    if (availableHints.IndexOf(hint) == 0)
                        ShouldShowNextHint = false;
                    break;
                }
            }
        }
        InitAvailableHint();

        // Two save attempts are queued. The first that succeeds sets gameSaved, so any later
        // attempt does nothing and the pending list is flushed once.
        gameSaved = false;
        Invoke("TryToSaveGame", 5f);
        Invoke("TryToSaveGame", 15f);
    }


    private void RemoveKuchkaHint(int index) {
        // Queues fixed entries of allHints for indices 1, 2 and 3, namely 17, 18 and 20. Any other
        // value only rebuilds the list.
        if (index == 1)
        {
            hintsToRemove.Add(allHints[17]);
        }
        if (index == 2)
        {
            hintsToRemove.Add(allHints[18]);
        }
        if (index == 3)
        {
            hintsToRemove.Add(allHints[20]);
        }
        InitAvailableHint();
    }

    bool gameSaved;
    void TryToSaveGame() {
        // PausePanel's TryToSaveGame must return true before pending hints are flushed. A failed
        // attempt leaves gameSaved false for the next Invoke.
        if (!gameSaved && Singleton<PausePanel>.Instance && Singleton<PausePanel>.Instance.TryToSaveGame()) {
            gameSaved = true;
            OnPauseEvent();
        }
    }

    public void ClearDisabledHints() {
        foreach (Hint hint in allHints) {
            // Deletes the same name-plus-index keys that OnPauseEvent writes, and the cooldown
            // key, so every hint counts as unused again.
            PlayerPrefs.DeleteKey(hint.hintSprite.name + allHints.IndexOf(hint));
        }
        PlayerPrefs.DeleteKey("HintWillBeAvailableAt");
        hintsToRemove.Clear();
    }

    private void Update() {
        hintParent.localRotation = antTransform.localRotation;

        if (hintContent.gameObject.activeInHierarchy) {
            // While the bubble is up, shows the time left as minutes:seconds, so 2 minutes 5
            // seconds left gives "2:05". Once the cooldown has passed it shows "0:00".
            spriteText.SetText(DateTime.Now.CompareTo(HintWillBeAvailableAt) <= 0 ? HintWillBeAvailableAt.Subtract(DateTime.Now).Minutes + ":" + HintWillBeAvailableAt.Subtract(DateTime.Now).Seconds.ToString("00") : "0:00");
        }
    }

    public void ShowHint() {
        // In the "1_LOCATION" scene no hint is shown while local variable 8 is 0.
        if(SceneManager.GetActiveScene().name == "1_LOCATION" && KickStarter.localVariables.localVars[8].val == 0)
        {
            return;
        }

        // Also refused while the hint hotspot is off, during a cutscene or while the pause panel
        // is open.
        if (!hintHotspot.IsOn() || KickStarter.stateHandler.gameState == GameState.Cutscene || Singleton<PausePanel>.Instance.PanelEnabled())
            return;

        StopHint();
        antSpeech.StopSpeech();
        antBubble.StopThought();
        StartCoroutine(ShowHintCoroutine());
    }

    private IEnumerator ShowHintCoroutine() {
        bool shouldShowTime = true;
        canShowHint = false;

        (antReactions[UnityEngine.Random.Range(0, antReactions.Count)] as ActionListAsset).Interact();

        // Once the cooldown has passed, a new cooldown of timeBeforeNextHint minutes starts and
        // the next hint is unlocked. With 5 minutes, a press at minute 0 sets minute 5. Presses
        // before then show the same head hint again, unless it was solved in the meantime.
        if(DateTime.Now.CompareTo(HintWillBeAvailableAt) > 0) {
            HintWillBeAvailableAt = DateTime.Now.AddMinutes(timeBeforeNextHint);
            ShouldShowNextHint = true;
        }

        // With no hints left available, only the timer is shown.
        if (ShouldShowNextHint && availableHints.Count > 0) {
            yield return new WaitForSeconds(0.5f);
            hintContent.gameObject.SetActive(false);
            // The hint is only displayed here. It stays at the head of availableHints until
            // RemoveHint queues it.
            hintContent.sprite = availableHints[0].hintSprite;
            hintContent.transform.localScale = Vector3.zero;
            hintAnimator.runtimeAnimatorController = hintAnimatorController;
            hintContent.gameObject.SetActive(true);

            audioSource.clip = startAudioClip;
            audioSource.Play();

            yield return new WaitForSeconds(3.9f);

            audioSource.clip = stopAudioClip;
            audioSource.Play();

            yield return new WaitForSeconds(0.4f);

            // Showing a hint skips the timer display.
            shouldShowTime = false;
        }

        if (shouldShowTime) {
            // The timer variant shows the countdown text on the time background for about 2.4
            // seconds.
            hintContent.sprite = timeBackground;
            hintContent.transform.localScale = Vector3.zero;
            hintAnimator.runtimeAnimatorController = hintTimeAnimatorController;
            hintContent.gameObject.SetActive(true);

            audioSource.clip = startAudioClip;
            audioSource.Play();
            spriteText.textMesh.color = new Color(1f, 1f, 1f, 1f);

            yield return new WaitForSeconds(2f);

            audioSource.clip = stopAudioClip;
            audioSource.Play();
            yield return new WaitForSeconds(0.4f);

            spriteText.textMesh.color = new Color(1f, 1f, 1f, 0f);
            hintContent.gameObject.SetActive(false);
        }
        
        hintContent.gameObject.SetActive(false);
        canShowHint = true;      
    }

    public void StopHint() {
        // Stops the running hint coroutine; the pending TryToSaveGame Invokes are not cancelled by
        // this.
        StopAllCoroutines();
        hintContent.gameObject.SetActive(false);
        canShowHint = true;
        spriteText.textMesh.color = new Color(1f, 1f, 1f, 0f);
    }
    
    private void OnDisable() {
        CustomEventManager.OnPause.RemoveListener(OnPauseEvent);
    }
}
