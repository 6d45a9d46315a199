/*
 * Runs the pause menu, which persists across scenes. Awake wires the buttons to click sounds,
 * panel swaps and game actions. Update opens the menu on Escape, or backs out of the frontmost
 * sub-panel. SetPausePanelState shows the menu, saves through AutoSave and turns AC off once
 * saving finishes; when it hides the menu it turns AC back on unless global boolean 20 is set, and
 * resets the sub-panels. Volume and language settings live in PlayerPrefs through static
 * properties, and a new game wipes PlayerPrefs but keeps those settings.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PausePanel : Singleton<PausePanel>
{
    [SerializeField] GameObject pausePanel;
    [SerializeField] Image logo, savingLogo;

    [Header("Audio")]
    [SerializeField] AudioSource audioSource, audioSourceMusic;
    [SerializeField] AudioClip openSound, errorSound;
    /// <summary>
    /// Both lists are indexed by PlayOnClickSound, so every index passed there must exist in the
    /// chosen list.
    /// </summary>
    [SerializeField] List<AudioClip> clickSounds, antSounds;

    [Header("Panels")]
    [SerializeField] GameObject buttonsPanel;
    [SerializeField] GameObject settingsPanel;
    [SerializeField] GameObject aboutPanel;
    [SerializeField] GameObject gamepadSettingsPanel;
    [SerializeField] GameObject newGamePanel;
    [SerializeField] GameObject exitGamePanel;
    [SerializeField] MobileInputButtons mobileInputButtons;
    [SerializeField] GameObject howToPlayPanel, mainContentPanel;

    [Header("Buttons")]
    [SerializeField] Button continueButton;
    [SerializeField] Button newGameButton, confirmNewGameButton, cancelNewGameButton;
    [SerializeField] Button settingsButton, aboutButton, exitButton;
    [SerializeField] Button confirmExitButton, cancelExitButton;
    [SerializeField] Button closeSettingsButton, closeAboutButton, closeGamepadSettingsButton;
    [SerializeField] Button openHowToPlayButton, closeHowToPlayButton;

    [Header("Texts")]
    [SerializeField] Text languageName;
    [SerializeField] Text newGameButtonText;
    [Header("Sliders")]
    [SerializeField] Slider musicSlider;
    [SerializeField] Slider sfxSlider;

    [Header("Ant")]
    [SerializeField] List<Image> antParts;

    /// <summary>
    /// AC sounds collected from the scene at the last active-scene change; null until then, which
    /// the volume handlers treat as an empty list.
    /// </summary>
    List<AC.Sound> sounds;
    /// <summary>
    /// busy stays set while SetPausePanelState runs, so a second call made while the first waits a
    /// frame returns at once and changes nothing.
    /// </summary>
    bool initialization, busy;

    // Panels
    void Awake()
    {
        initialization = true;

        // Keeps the menu object across scene loads instead of letting each new scene destroy it.
        DontDestroyOnLoad(pausePanel);

        // The logo, button texts and ant images start transparent, so the first opening fades them
        // in.
        FadeUI(false);

        continueButton.onClick.AddListener(() =>
        {
            PlayOnClickSound(false, 0);
            StartCoroutine(SetPausePanelState(false, true));
        });
        newGameButton.onClick.AddListener(() =>
        {
            // With no saved game there is nothing to lose, so the confirmation is skipped and the
            // confirm handler runs directly.
            if (!AutoSave.HasSavedGame())
            {
                confirmNewGameButton.onClick.Invoke();
            }
            else
            {
                PlayOnClickSound(false, 0);
                exitGamePanel.SetActive(false);
                newGamePanel.SetActive(true);
            }
        });
        // Closes the menu, then resets AC's player, save data, level data, inventory and variables
        // in that order, wipes PlayerPrefs except the kept settings, and last hands over to
        // AutoSave to start the new game.
        confirmNewGameButton.onClick.AddListener(() =>
        {
            PlayOnClickSound(false, 0);
            StartCoroutine(SetPausePanelState(false));
            AC.KickStarter.TurnOnAC();
            MainMenuController.shouldStartNewGame = true;
            AC.KickStarter.ResetPlayer(AC.KickStarter.settingsManager.GetDefaultPlayer(), AC.KickStarter.settingsManager.GetDefaultPlayerID(), false, Quaternion.identity, false, false);
            AC.KickStarter.saveSystem.ClearAllData();
            AC.KickStarter.levelStorage.ClearAllLevelData();
            AC.KickStarter.runtimeInventory.OnStart();
            AC.KickStarter.runtimeVariables.OnStart();
            AC.KickStarter.stateHandler.CanGlobalOnStart();
            DeletePlayerPrefs();
            AutoSave.StartNewGame();
        });
        // Only plays a click; on Escape, Update hides the confirmation panel itself after invoking
        // this.
        cancelNewGameButton.onClick.AddListener(() =>
        {
            PlayOnClickSound(false, 0);
        });

        settingsButton.onClick.AddListener(() =>
        {
            PlayOnClickSound(false, 0);
            // ShowSettingsPanel takes the panel to show first and the panel to hide second.
            StartCoroutine(ShowSettingsPanel(settingsPanel, buttonsPanel));
            exitGamePanel.SetActive(false);
            newGamePanel.SetActive(false);
        });
        closeSettingsButton.onClick.AddListener(() =>
        {
            PlayOnClickSound(false, 0);
            StartCoroutine(ShowSettingsPanel(buttonsPanel, settingsPanel));
        });
        closeAboutButton.onClick.AddListener(() =>
        {
            PlayOnClickSound(false, 0);
            StartCoroutine(ShowSettingsPanel(buttonsPanel, aboutPanel));
        });
        aboutButton.onClick.AddListener(() =>
        {
            PlayOnClickSound(false, 0);
            exitGamePanel.SetActive(false);
            newGamePanel.SetActive(false);
            StartCoroutine(ShowSettingsPanel(aboutPanel, buttonsPanel));
        });
        closeGamepadSettingsButton.onClick.AddListener(() =>
        {
            PlayOnClickSound(false, 0);
            StartCoroutine(ShowSettingsPanel(settingsPanel, gamepadSettingsPanel));
        });
        exitButton.onClick.AddListener(() =>
        {
            PlayOnClickSound(false, 0);
            // The exit and new-game confirmations exclude each other: opening one hides the other.
            exitGamePanel.SetActive(true);
            newGamePanel.SetActive(false);
        });
        confirmExitButton.onClick.AddListener(() =>
        {
            PlayOnClickSound(false, 0);
            Application.Quit();
        });
        cancelExitButton.onClick.AddListener(() =>
        {
            PlayOnClickSound(false, 0);
        });

        // The how-to-play swap is instant, with no click sound and no scale animation.
        openHowToPlayButton.onClick.AddListener(() =>
        {
            howToPlayPanel.SetActive(true);
            mainContentPanel.SetActive(false);
        });
        closeHowToPlayButton.onClick.AddListener(() =>
        {
            howToPlayPanel.SetActive(false);
            mainContentPanel.SetActive(true);
        });

        musicSlider.value = MusicVolume;
        sfxSlider.value = SFXVolume;
        // -1 is the stored default for a language that was never chosen, so it is seeded from
        // LocalizationManager once.
        if (LanguageIndex == -1)
        {
            LanguageIndex = LocalizationManager.GetLanguageIndex();
        }
        // The index is cast to Languages, so the label is the enum member name, e.g. index 3 shows
        // German.
        languageName.text = ((Languages)LanguageIndex).ToString();

        // Each active-scene change refreshes the sound list from the new scene and closes the menu
        // without saving it again from here.
        SceneManager.activeSceneChanged += (arg0, arg1) =>
        {
            // Until the first scene change this list is null; the volume handlers then set only
            // the options.
            sounds = FindObjectsOfType<AC.Sound>().ToList();
            StartCoroutine(SetPausePanelState(false));
        };

        initialization = false;
    }

    bool IsValidScene(Scene _scene)
    {
        // Continue is offered everywhere except the Titles and MainMenu scenes.
        return _scene.name != "Titles" && _scene.name != "MainMenu";
    }

    /// <summary>
    /// Reads language, both volumes and the rate-us flag, clears every key, then writes those four
    /// back. Other keys, such as the CharacterSound volumes kept by PlayCharacterSound, are lost.
    /// </summary>
    void DeletePlayerPrefs()
    {
        int language = LanguageIndex;
        float musicVolume = MusicVolume;
        float sfxVolume = SFXVolume;
        bool shouldShowRateUs = AntGameHelper.ShouldShowRateUs;

        PlayerPrefs.DeleteAll();

        LanguageIndex = language;
        MusicVolume = musicVolume;
        SFXVolume = sfxVolume;
        AntGameHelper.ShouldShowRateUs = shouldShowRateUs;
    }

    void Update()
    {
        Cursor.visible = true;

        // Menu audio follows the stored volumes every frame, so slider changes apply at once.
        audioSource.volume = SFXVolume;
        audioSourceMusic.volume = MusicVolume;

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape backs out of a sub-panel when the menu is open and the main buttons are
            // hidden or a confirmation shows. Otherwise it calls OnOpenMenu, which toggles the
            // menu and so also closes it from the plain button list.
            if (pausePanel.activeInHierarchy && (!buttonsPanel.activeInHierarchy || newGamePanel.activeInHierarchy || exitGamePanel.activeInHierarchy))
            {
                // Checked in this order, so a confirmation panel closes before any sub-panel
                // behind it.
                if (newGamePanel.activeInHierarchy)
                {
                    cancelNewGameButton.onClick.Invoke();
                    newGamePanel.SetActive(false);
                }
                else if (exitGamePanel.activeInHierarchy)
                {
                    cancelExitButton.onClick.Invoke();
                    exitGamePanel.SetActive(false);
                }
                else if (aboutPanel.activeInHierarchy)
                {
                    closeAboutButton.onClick.Invoke();
                }
                else if (settingsPanel.activeInHierarchy)
                {
                    closeSettingsButton.onClick.Invoke();
                }
                else if (howToPlayPanel.activeInHierarchy)
                {
                    closeHowToPlayButton.onClick.Invoke();
                }
                else if (gamepadSettingsPanel.activeInHierarchy)
                {
                    closeGamepadSettingsButton.onClick.Invoke();
                }
            }
            else
            {
                OnOpenMenu();
            }
        }
    }

    public void OnOpenMenu()
    {
        // Refuses with the error sound when global boolean 36 is set, in the Titles scene, while
        // the player climbs, or in 1_LOCATION while global boolean 21 or 34 is false or local
        // variable 8 is zero. TryToSaveGame repeats the same test.
        if (AC.GlobalVariables.GetBooleanValue(36, true) ||
            SceneManager.GetActiveScene().name == "Titles" || PlayerClimbingAnimation.IsClimbing() ||
            (SceneManager.GetActiveScene().name == "1_LOCATION" && (!AC.GlobalVariables.GetBooleanValue(21, true) || !AC.GlobalVariables.GetBooleanValue(34, true) || AC.KickStarter.localVariables.localVars[8].val == 0)))
        {
            audioSource.clip = errorSound;
            audioSource.Play();
            return;
        }

        // Past that gate the menu toggles only outside MainMenu, outside cutscenes and after the
        // intro video; otherwise the error sound plays.
        if (SceneManager.GetActiveScene().name != "MainMenu" && AC.KickStarter.stateHandler.gameState != AC.GameState.Cutscene && IntroVideoPlayerController.IntroWasShowed)
        {
            StartCoroutine(SetPausePanelState(!pausePanel.activeInHierarchy));
        }
        else
        {
            audioSource.clip = errorSound;
            audioSource.Play();
        }
    }

    /// <summary>
    /// Coroutine, so callers must start it with StartCoroutine; saveGame and showSaveLogo only
    /// matter when showing the menu.
    /// </summary>
    public IEnumerator SetPausePanelState(bool isVisible, bool saveGame = true, bool showSaveLogo = true)
    {
        if (busy)
        {
            yield break;
        }
        busy = true;
        AC.KickStarter.runtimeInventory.selectedItem = null;
        // Continue shows only in valid scenes, and the New Game label turns grey while Continue is
        // visible.
        continueButton.gameObject.SetActive(IsValidScene(SceneManager.GetActiveScene()));
        newGameButtonText.color = (continueButton.gameObject.activeSelf ? Color.grey : Color.white);
        // Mobile controls hide while the menu is visible and come back when it hides.
        mobileInputButtons.SetContentState(!isVisible);
        if (isVisible)
        {
            audioSource.clip = openSound;
            audioSource.Play();
            CustomEventManager.OnPause.Invoke();
            yield return null;
            // Subscribing before the save lets AC turn off when OnFinishSaving fires; the hide
            // branch removes this handler again.
            AC.EventManager.OnFinishSaving += _TurnOffAC;

            if (saveGame)
            {
                AutoSave.SaveGame();
            }
            else
            {
                // Without a save the event is raised directly, so AC still turns off, and other
                // OnFinishSaving handlers such as PlayCharacterSound.OnGameSaved also run.
                AC.EventManager.OnFinishSaving.Invoke();
            }

            pausePanel.SetActive(true);
            FadeUI(true);
            // The saving logo fades in one second later, unless showSaveLogo is false.
            StartCoroutine(ShowSaveLogo(showSaveLogo));

            if (SceneManager.GetActiveScene().name == "MainMenu")
            {
                audioSourceMusic.Play();
            }
        }
        else
        {
            // Menu music stops on every hide; it is only started when the menu opens in MainMenu.
            audioSourceMusic.Stop();
            AC.EventManager.OnFinishSaving -= _TurnOffAC;
            // AC is turned back on only while global boolean 20 is false.
            if (!AC.GlobalVariables.GetBooleanValue(20, true))
            {
                AC.KickStarter.TurnOnAC();
            }
            pausePanel.SetActive(false);
            FadeUI(false);
            settingsPanel.SetActive(false);
            aboutPanel.SetActive(false);
            gamepadSettingsPanel.SetActive(false);
            // ShowSettingsPanel may have left the button list shrunk mid-animation, so its scale
            // is reset before it is shown again.
            buttonsPanel.transform.localScale = Vector3.one;
            buttonsPanel.SetActive(true);
            newGamePanel.SetActive(false);
            exitGamePanel.SetActive(false);
            // Cancels pending panel animations and the delayed saving logo.
            StopAllCoroutines();
            Cursor.lockState = CursorLockMode.None;
        }
        busy = false;
    }

    void _TurnOffAC()
    {
        AC.KickStarter.TurnOffAC();
    }

    IEnumerator ShowSettingsPanel(GameObject goIn, GameObject goOut)
    {
        // Steps of 0.1 per frame: the outgoing panel shrinks from 1 to 0 over about ten frames,
        // then the incoming one grows from 0 to 1 over about ten more.
        float coef = 0.1f;

        goOut.transform.localScale = Vector3.one;
        while (goOut.transform.localScale.x > 0)
        {
            goOut.transform.localScale -= Vector3.one * coef;
            yield return null;
        }
        goOut.gameObject.SetActive(false);

        goIn.transform.localScale = Vector3.zero;
        goIn.gameObject.SetActive(true);
        while (goIn.transform.localScale.x < 1)
        {
            goIn.transform.localScale += Vector3.one * coef;
            yield return null;
        }
    }

    /// <summary>
    /// Uses the same gate as OnOpenMenu, but saves without opening the menu and returns whether it
    /// saved.
    /// </summary>
    public bool TryToSaveGame()
    {
        Debug.Log("TryToSaveGame");
        if (AC.GlobalVariables.GetBooleanValue(36, true) ||
            SceneManager.GetActiveScene().name == "Titles" || PlayerClimbingAnimation.IsClimbing() ||
            (SceneManager.GetActiveScene().name == "1_LOCATION" && (!AC.GlobalVariables.GetBooleanValue(21, true) || !AC.GlobalVariables.GetBooleanValue(34, true) || AC.KickStarter.localVariables.localVars[8].val == 0)))
        {
            return false;
        }

        if (SceneManager.GetActiveScene().name != "MainMenu" && AC.KickStarter.stateHandler.gameState != AC.GameState.Cutscene && IntroVideoPlayerController.IntroWasShowed)
        {
            AutoSave.SaveGame();
            return true;
        }

        return false;
    }

    // Settings
    enum Languages { English, Ukrainian, Russian, German, Italian, French, Spanish, SimplifiedChinese, TraditionalChinese, Japanese, Korean, BrazilianPortugese, Finnish }

    /// <summary>
    /// Music defaults to 0.6 and effects to 0.9 until a value is stored.
    /// </summary>
    public static float MusicVolume { get => PlayerPrefs.GetFloat("PlayerMusicVolume", .6f); set => PlayerPrefs.SetFloat("PlayerMusicVolume", value); }
    public static float SFXVolume { get => PlayerPrefs.GetFloat("PlayerSFXVolume", .9f); set => PlayerPrefs.SetFloat("PlayerSFXVolume", value); }

    public void OnMusicVolumeChanged()
    {
        MusicVolume = musicSlider.value;

        // Before the first scene change the sound list is null and only the option is set.
        try { 
            foreach (AC.Sound sound in sounds ?? new List<AC.Sound>())
            {
                if (sound.soundType == AC.SoundType.Music)
                {
                    // relativeVolume acts as a factor, e.g. relativeVolume 0.5 with the slider at
                    // 0.8 gives 0.4 for both the source volume and maxVolume.
                    sound.GetComponent<AudioSource>().volume = sound.relativeVolume * musicSlider.value;
                    sound.maxVolume = sound.relativeVolume * musicSlider.value;
                }
            }
            AC.KickStarter.options.SetVolume(AC.SoundType.Music, musicSlider.value);
        }
        catch
        {
            Debug.Log("KickStarter not initiaized");
        }
    }

    public void OnSFXVolumeChanged()
    {
        SFXVolume = sfxSlider.value;

        // Each character sound rescales and stores its own volume.
        foreach (PlayCharacterSound script in FindObjectsOfType<PlayCharacterSound>())
        {
            script.OnSFXVolumeChanged();
        }

        try
        { 
            foreach (AC.Sound sound in sounds ?? new List<AC.Sound>())
            {
                // SFX, Other and Speech sounds all follow the effects slider.
                if (sound.soundType == AC.SoundType.SFX || sound.soundType == AC.SoundType.Other || sound.soundType == AC.SoundType.Speech)
                {
                    sound.GetComponent<AudioSource>().volume = sound.relativeVolume * sfxSlider.value;
                    sound.maxVolume = sound.relativeVolume * sfxSlider.value;
                }
            }
            AC.KickStarter.options.SetVolume(AC.SoundType.SFX, SFXVolume);
        }
        catch
        {
            Debug.Log("KickStarter not initiaized");
        }
    }

    public void OnLanguageChanged(bool next)
    {
        PlayOnClickSound(false, 0);
        LanguageIndex += next ? 1 : -1;
        // Wraps over the 13 Languages members: stepping back from English (0) gives Finnish (12),
        // and stepping past Finnish gives English.
        LanguageIndex = LanguageIndex < 0 ? (int)Languages.Finnish : LanguageIndex > (int)Languages.Finnish ? 0 : LanguageIndex;
        languageName.text = ((Languages)LanguageIndex).ToString();
        LocalizationManager.instance.onLocalizationChanged.Invoke();
    }

    public static int LanguageIndex { get => PlayerPrefs.GetInt("LanguageIndex", -1); set => PlayerPrefs.SetInt("LanguageIndex", value); }

    // Other
    public bool PanelEnabled()
    {
        return pausePanel.activeInHierarchy;
    }

    void FadeUI(bool state)
    {
        // Showing fades in over one second; hiding uses .001 seconds, which is effectively
        // instant.
        logo.CrossFadeAlpha(state ? 1 : 0, state ? 1 : .001f, false);
        foreach (Text text in buttonsPanel.GetComponentsInChildren<Text>())
        {
            text.CrossFadeAlpha(state ? 1 : 0, state ? 1 : .001f, false);
        }
        foreach (Image image in antParts)
        {
            image.CrossFadeAlpha(state ? 1 : 0, state ? 1 : .001f, false);
        }
        // The saving logo is only faded out and hidden here; ShowSaveLogo fades it in.
        if (!state)
        {
            savingLogo.CrossFadeAlpha(state ? 1 : 0, state ? 1 : .001f, false);
            savingLogo.gameObject.SetActive(false);
        }
    }

    IEnumerator ShowSaveLogo(bool show)
    {
        if(!show)
        {
            yield break;
        }
        // If the menu closes within this second, the hide branch's StopAllCoroutines cancels the
        // logo.
        yield return new WaitForSeconds(1);
        savingLogo.gameObject.SetActive(true);
        savingLogo.CrossFadeAlpha(1, 1, false);
    }

    public void PlayOnClickSound(bool isAntSound, int soundIndex, bool forcePlaying = false)
    {
        // Clicks sound only while the menu is shown, unless forcePlaying is set.
        if(forcePlaying || pausePanel.activeInHierarchy)
        { 
            audioSource.clip = isAntSound ? antSounds[soundIndex] : clickSounds[soundIndex];
            audioSource.Play();
        }
    }

    public void PlayOnEnterSound(AudioClip audioClip)
    {
        // Hover sounds are muted while the button list is scaled below 1, as during
        // ShowSettingsPanel animations.
        if (buttonsPanel.transform.localScale.x >= 1)
        {
            audioSource.clip = audioClip;
            audioSource.Play();
        }
    }

    public void ShowOnTitlesScreen()
    {
        StartCoroutine(SetPausePanelState(true));
    }

    /// <summary>
    /// When the app is backgrounded in a location scene, the menu opens and the game saves at once,
    /// since the menu's own save waits for a frame that a suspended app may never run.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if(pause)
        {
            if(!pausePanel.activeInHierarchy)
            {
                // OnOpenMenu and TryToSaveGame share one gate, so the immediate save happens only
                // where the menu is allowed to open.
                if(SceneManager.GetActiveScene().name.Contains("LOCATION"))
                {
                    OnOpenMenu();
                    TryToSaveGame();
                }
            }
        }
    }
}
