/*
 * Wires the on-screen menu, inventory open/close and hint buttons, and shows or hides their panel
 * as scenes change and video cutscenes start or end. A scene-change handler decides whether
 * buttons may show, either at once for location scenes or after the Process coroutine's polling
 * for scenes containing "1_LOCATION". SetContentState then combines that flag with the scene name
 * and the video state. Opening or closing the inventory goes through SetInventoryState, which
 * informs ShowInventoryHelper and swaps which buttons are visible. Every button also gets a
 * pointer-down trigger that raises the static _userClick flag for about 0.1 s.
 */
using AC;

using System.Collections;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MobileInputButtons : Singleton<MobileInputButtons>
{
    [SerializeField]
    private AudioSource inputAudioSource,errorAudioSource;

    [SerializeField]
    private GameObject content;

    [SerializeField]
    private Button openMenuButton;

    [SerializeField]
    private Button openInventoryButton;

    [SerializeField]
    private Image openInventoryImage;

    [SerializeField]
    private Button closeInventoryButton;

    [SerializeField]
    private Image closeInventoryImage;

    [SerializeField]
    private Button hintButton;

    /// <summary>
    /// Read by SetContentState; set true on entering a location scene, and held false by Process
    /// while its wait condition holds.
    /// </summary>
    private bool canShowButtons;
    /// <summary>
    /// Latest state reported by CustomVideoPlayer, so the panel stays hidden while a video plays.
    /// </summary>
    private bool videoCutsceneShowing;

    /// <summary>
    /// True from a pointer-down on any of these buttons until about 0.1 s later; being public and
    /// static, it can be read without a reference to this instance.
    /// </summary>
    public static bool _userClick = false;

    private void Awake()
    {
        openMenuButton.onClick.AddListener(() =>
        {
            PausePanel.Instance.OnOpenMenu();
            PlayClickSound();
        });
        ConfigureEventTrigger(openMenuButton);


        // Passing click true makes the request subject to the cutscene check in SetInventoryState.
        openInventoryButton.onClick.AddListener(() =>
        {
            SetInventoryState(true, true);
        });

        ConfigureEventTrigger(openInventoryButton);

        closeInventoryButton.onClick.AddListener(() =>
        {
            SetInventoryState(false, true);
        });
        ConfigureEventTrigger(closeInventoryButton);


        hintButton.onClick.AddListener(() =>
        {
            AntHintsManager.Instance.ShowHint();
            PlayClickSound();
        });
        ConfigureEventTrigger(hintButton);

        // StartCoroutine runs Process up to its first yield at once, so canShowButtons is already
        // false when SetContentState runs below if Process must wait. For non-location scenes
        // canShowButtons keeps its old value, but SetContentState still hides the panel by scene
        // name.
        SceneManager.activeSceneChanged += (arg0, arg1) =>
        {
            if (arg1.name.Contains("1_LOCATION"))
                StartCoroutine(Process());
            else if (arg1.name.Contains("_LOCATION"))
                canShowButtons = true;

            SetContentState(true);

            // Buttons are drawn black in scenes whose name contains "6_LOCATION" and white
            // everywhere else.
            bool black = arg1.name.Contains("6_LOCATION");
            openMenuButton.targetGraphic.color = black ? Color.black : Color.white;
            openInventoryImage.color = black ? Color.black : Color.white;
            closeInventoryImage.color = black ? Color.black : Color.white;
            hintButton.targetGraphic.color = black ? Color.black : Color.white;
        };
    }
    
    IEnumerator ResetUserClick()
    {
        yield return new WaitForSeconds(0.1f);
        _userClick = false;
    }

    private void OnEnable()
    {
        CustomVideoPlayer.OnVideoCutsceneStateChanged += OnVideoCutsceneStateChanged;
    }
    
    private void Update()
    {
        // Unless an item is being processed, the inventory closes when the pointer is below the
        // top quarter of the screen; mousePosition.y counts from the bottom, so y 500 on a
        // 1080-high screen is under 810 and closes it.
        if (!InventoryItemHelper.processing)
        if (Input.mousePosition.y< Screen.height * .75f)
        {
            SetInventoryState(false);
        }
    }

    public void SetInventoryState(bool state, bool click = false)
    {
        // Click requests are refused during a cutscene; calls from code always apply. The hint
        // button shows only while the inventory is open.
        if(!click || KickStarter.stateHandler.gameState != GameState.Cutscene)
        {
            ShowInventoryHelper.Instance.OnInventoryButtonPressed(state);
            openInventoryButton.gameObject.SetActive(!state);
            closeInventoryButton.gameObject.SetActive(state);
            hintButton.gameObject.SetActive(state);
        }
        

        if (click)
        {
            if (KickStarter.stateHandler.gameState != GameState.Cutscene)
                PlayClickSound();
            else
                PlayErrorSound();
        }
    }

    void ConfigureEventTrigger(Button button)
    {
        // Each call adds a new EventTrigger. PointerDown fires before onClick, which fires on
        // release, so _userClick is already true when the click handlers run.
        EventTrigger trigger = button.gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback.AddListener((eventData) => {
            _userClick = true;
            StartCoroutine(ResetUserClick());
            });
        trigger.triggers.Add(entry);
    }

    /// <summary>
    /// Polls once per second while local variable 8 is 0 or a cutscene runs. It then sets the panel
    /// directly, without the video check SetContentState makes.
    /// </summary>
    private IEnumerator Process()
    {
        while (KickStarter.localVariables.localVars[8].val == 0 || KickStarter.stateHandler.gameState == GameState.Cutscene)
        {
            canShowButtons = false;
            yield return new WaitForSeconds(1);
        }
        canShowButtons = true;

        content.SetActive(SceneManager.GetActiveScene().name.Contains("_LOCATION"));
    }

    public void SetContentState(bool state)
    {
        content.gameObject.SetActive(state && SceneManager.GetActiveScene().name.Contains("_LOCATION") && canShowButtons && !videoCutsceneShowing);
    }

    private void OnVideoCutsceneStateChanged(bool state)
    {
        // A starting video hides the panel; an ending one asks to show it again and closes the
        // inventory without a sound.
        videoCutsceneShowing = state;
        SetContentState(!state);

        if (!state)
            SetInventoryState(false);
    }

    private void PlayClickSound()
    {
        // Volume is read from PausePanel.SFXVolume on each play, so a changed setting applies to
        // the next sound.
        inputAudioSource.volume = PausePanel.SFXVolume;
        inputAudioSource.Play();
    }

    private void PlayErrorSound()
    {
        errorAudioSource.volume = PausePanel.SFXVolume;
        errorAudioSource.Play();
    }

    private void OnDisable()
    {
        // Pairs with the subscription in OnEnable so a disabled object gets no cutscene events.
        CustomVideoPlayer.OnVideoCutsceneStateChanged -= OnVideoCutsceneStateChanged;
    }
}
