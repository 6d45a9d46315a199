// The engine's part of the game: the build list, and each scene's objects made as its scene file
// would make them, with their serialized fields set before they wake. The tests build their scenes
// with this code too.
using System;
using System.Linq;
using AC;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Every object is made inside the sceneLoaded handler that Start registers. Build picks a builder
/// by the loaded scene's name and runs it through Root. The menu and scene fields hold the roots
/// made last.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Start appends these names to Host.buildList in this order. Build's name checks ("Splash",
    /// "MainMenu", "IntroVideo" and the "_LOCATION" part) must match these entries, or a scene
    /// falls through to the default builder.
    /// </summary>
    public static readonly string[] BuildList = { "Splash", "MainMenu", "IntroVideo", "1_LOCATION", "2_LOCATION", "3_LOCATION", "4_LOCATION", "5_LOCATION", "6_LOCATION", "Titles" };

    /// <summary>The kept menu root, and the current scene's root.</summary>
    public static GameObject menu, scene;

    /// <summary>Starts the engine and the framework empty (restart keeps the saved data), sets the
    /// build list and the framework's settings, and builds each scene as it loads.</summary>
    public static void Start(bool restart = false)
    {
        Host.Reset(restart);
        Host.buildList.AddRange(BuildList);
        // Ids 0 to 40 inclusive make 41 global variables, each with value 0 from the GVar
        // constructor default. This must come before OnStart on the next line, which copies the
        // list into the runtime dictionary; an id added later would be missing there, so
        // GetBooleanValue would give false for it.
        for (int id = 0; id <= 40; id++) KickStarter.variablesManager.vars.Add(new GVar(id));
        // ToDictionary is keyed by id, so a duplicate id in vars would throw here. Ids 0 to 40
        // have none.
        KickStarter.runtimeVariables.OnStart();
        PlayerMenus.menus.Add(new Menu("InventoryUp"));
        // Build runs on every load, including a reload of the same scene, so each load gets fresh
        // objects built by the same code.
        SceneManager.sceneLoaded += (loaded, mode) => Build(loaded.name);
    }

    /// <summary>
    /// Splash returns early, before the menu root is made, so it has no pause menu. Every other
    /// scene makes the menu first, then its own root.
    /// </summary>
    static void Build(string name)
    {
        if (name == "Splash")
        {
            scene = Root("Splash", Splash);
            return;
        }
        // Unity's bool conversion is false for null and for a destroyed object. The menu is
        // therefore built on the first load after Splash, and built again only if it has been
        // destroyed.
        if (!menu) menu = Root("Menu", Menu);
        // Scenes without an ant get the framework's default player, as the framework places it;
        // MainMenu holds its controller too.
        scene = Root(name, name == "IntroVideo" ? Intro : name.Contains("_LOCATION") ? Location : root =>
        {
            // This default builder serves MainMenu and Titles. For example, "Titles" contains no
            // "_LOCATION", so it gets only a Player.
            root.AddComponent<Player>();
            if (name == "MainMenu") root.AddComponent<MainMenuController>();
        });
    }

    /// <summary>
    /// The root is inactive while it is built, so no component on it or its children wakes before
    /// every field and sibling is in place. SetActive(true) then wakes them together.
    /// </summary>
    static GameObject Root(string name, Action<GameObject> build)
    {
        var root = new GameObject(name);
        root.SetActive(false);
        build(root);
        root.SetActive(true);
        return root;
    }

    /// <summary>
    /// The child is parented before its own active flag is set. Under the inactive root it stays
    /// asleep either way. With active false it stays hidden after the root turns on, as with panels
    /// that are opened later.
    /// </summary>
    static GameObject Child(GameObject parent, string name, bool active = true, params Type[] components)
    {
        var child = new GameObject(name, components);
        child.transform.SetParent(parent.transform);
        child.SetActive(active);
        return child;
    }

    /// <summary>
    /// A null fields object sets no fields. Passing active false makes the holder start hidden.
    /// </summary>
    static T Add<T>(GameObject parent, string name, object fields = null, bool active = true) where T : Component =>
        SceneFile.Add<T>(Child(parent, name, active), fields);

    static AudioClip Clip(string name, float length = 1) => new AudioClip(name, length);
    /// <summary>
    /// The child object, its AudioSource's clip and the clip's name all share one name.
    /// </summary>
    static AudioSource Audio(GameObject parent, string name, float length = 1) => Add<AudioSource>(parent, name, new { clip = Clip(name, length) });

    /// <summary>
    /// The Image on the button's own object is its target graphic. The only Text is the child named
    /// name plus "Text", which is why newGameButtonText can take the first Text found under the New
    /// Game button.
    /// </summary>
    static Button MakeButton(GameObject parent, string name)
    {
        var button = Add<Button>(parent, name);
        button.targetGraphic = button.gameObject.AddComponent<Image>();
        Add<Text>(button.gameObject, name + "Text", new { text = name });
        return button;
    }

    static void Menu(GameObject root)
    {
        // The whole pause panel starts hidden. MainMenuController opens it when there is no saved
        // game.
        var panel = Child(root, "PausePanel", false);
        var main = Child(panel, "MainContent");
        var buttons = Child(main, "Buttons");
        var settings = Child(main, "SettingsPanel", false);
        var about = Child(main, "AboutPanel", false);
        var gamepad = Child(main, "GamepadSettingsPanel", false);
        var newGameDialog = Child(main, "NewGameDialog", false);
        var exitDialog = Child(main, "ExitDialog", false);
        var howToPlay = Child(panel, "HowToPlayPanel", false);
        // These buttons are made before PausePanel is added because the listeners at the end of
        // Menu need them as locals.
        var continueButton = MakeButton(buttons, "Continue");
        var cancelNewGame = MakeButton(newGameDialog, "CancelNewGame");
        var cancelExit = MakeButton(exitDialog, "CancelExit");
        var newGame = MakeButton(buttons, "NewGame");
        var openGamepad = MakeButton(settings, "Gamepad");
        var previousLanguage = MakeButton(settings, "PreviousLanguage");
        var nextLanguage = MakeButton(settings, "NextLanguage");
        var musicSlider = Add<Slider>(settings, "MusicSlider");
        var sfxSlider = Add<Slider>(settings, "SFXSlider");
        var websiteLink = SceneFile.Add<OpenURL>(MakeButton(about, "Website").gameObject);
        SceneFile.Add<CrossOutButton>(MakeButton(about, "Credits").gameObject);
        // The ant picture gets both a RectTransform and an Image. PauseMenuAnimatedItem is given
        // the anchored position (0, 120) as its target.
        var antPicture = Child(buttons, "AntPicture", true, typeof(RectTransform), typeof(Image));
        SceneFile.Add<PauseMenuAnimatedItem>(antPicture, new { targetAnchoredPosition = new Vector2(0, 120) });
        // The arguments are evaluated left to right, so the ConfirmTimer text is made directly
        // under root, as a sibling of the hidden ConfirmController child rather than inside it.
        Add<ConfirmControllerPanel>(root, "ConfirmController", new { timerText = Add<Text>(root, "ConfirmTimer") }, false);

        // MobileButtons holds the buttons and images, while MobileInputButtons itself sits on root
        // and gets MobileButtons as its content.
        var content = Child(root, "MobileButtons");
        var mobile = SceneFile.Add<MobileInputButtons>(root, new
        {
            inputAudioSource = Audio(root, "ClickSound", 0.2f),
            errorAudioSource = Audio(root, "ErrorSound", 0.3f),
            content,
            openMenuButton = MakeButton(content, "OpenMenu"),
            openInventoryButton = MakeButton(content, "OpenInventory"),
            openInventoryImage = Add<Image>(content, "OpenInventoryImage"),
            closeInventoryButton = MakeButton(content, "CloseInventory"),
            closeInventoryImage = Add<Image>(content, "CloseInventoryImage"),
            hintButton = MakeButton(content, "Hint"),
        });
        // This makes three objects, LocationMusic0 to LocationMusic2. Each has a 10-length clip
        // and a Sound of type Music at relative volume 0.5. The array goes to MusicManager below
        // in the same order.
        var musics = Enumerable.Range(0, 3).Select(i => SceneFile.Add<Sound>(Audio(root, "LocationMusic" + i, 10).gameObject, new { soundType = SoundType.Music, relativeVolume = 0.5f })).ToArray();

        // The 13 fonts match the 13 entries of LocalizationManager's language list. GetFont
        // therefore finds a font for each index from 0 to 12 without falling back to the first.
        SceneFile.Add<LocalizationManager>(root, new { fonts = Enumerable.Range(0, 13).Select(i => new Font("Font" + i)).ToArray() });
        root.AddComponent<CustomEventManager>();
        root.AddComponent<AutoSave>();
        root.AddComponent<RuntimeSettings>();
        root.AddComponent<AntGameHelper>();
        SceneFile.Add<MusicManager>(root, new { musicsOnLocations = musics });
        SceneFile.Add<ShowInventoryHelper>(root, new { audioSource = Audio(root, "InventorySound") });
        // PausePanel receives every panel, button and sound made above. It is added after them so
        // that its fields can point at finished objects.
        var pause = SceneFile.Add<PausePanel>(root, new
        {
            pausePanel = panel,
            logo = Add<Image>(panel, "Logo"),
            savingLogo = Add<Image>(panel, "SavingLogo", null, false),
            audioSource = Audio(root, "MenuSound", 0.3f),
            audioSourceMusic = Audio(root, "MenuMusic", 30),
            openSound = Clip("Open"),
            errorSound = Clip("Error"),
            clickSounds = new[] { Clip("Click") },
            antSounds = new[] { Clip("AntHey") },
            buttonsPanel = buttons,
            settingsPanel = settings,
            aboutPanel = about,
            gamepadSettingsPanel = gamepad,
            newGamePanel = newGameDialog,
            exitGamePanel = exitDialog,
            mobileInputButtons = mobile,
            howToPlayPanel = howToPlay,
            mainContentPanel = main,
            continueButton,
            newGameButton = newGame,
            confirmNewGameButton = MakeButton(newGameDialog, "ConfirmNewGame"),
            cancelNewGameButton = cancelNewGame,
            settingsButton = MakeButton(buttons, "Settings"),
            aboutButton = MakeButton(buttons, "About"),
            exitButton = MakeButton(buttons, "Exit"),
            confirmExitButton = MakeButton(exitDialog, "ConfirmExit"),
            cancelExitButton = cancelExit,
            closeSettingsButton = MakeButton(settings, "CloseSettings"),
            closeAboutButton = MakeButton(about, "CloseAbout"),
            closeGamepadSettingsButton = MakeButton(gamepad, "CloseGamepad"),
            openHowToPlayButton = MakeButton(buttons, "HowToPlay"),
            closeHowToPlayButton = MakeButton(howToPlay, "CloseHowToPlay"),
            languageName = Add<Text>(settings, "LanguageName"),
            newGameButtonText = newGame.GetComponentsInChildren<Text>(true)[0],
            musicSlider,
            sfxSlider,
            antParts = new[] { Add<Image>(panel, "AntHead"), Add<Image>(panel, "AntBody") },
        });

        // The listeners the scene file wires to the settings controls and the dialogs' Cancel buttons.
        musicSlider.onValueChanged.AddListener(value => pause.OnMusicVolumeChanged());
        // The slider value is dropped, because the handler takes no argument.
        sfxSlider.onValueChanged.AddListener(value => pause.OnSFXVolumeChanged());
        // false steps to the previous language and true to the next, matching the two buttons.
        previousLanguage.onClick.AddListener(() => pause.OnLanguageChanged(false));
        nextLanguage.onClick.AddListener(() => pause.OnLanguageChanged(true));
        // Opening gamepad settings swaps the two panels directly, without a call into PausePanel.
        openGamepad.onClick.AddListener(() => { settings.SetActive(false); gamepad.SetActive(true); });
        // The Cancel buttons only hide their dialog. Closing the settings, about and gamepad
        // panels is left to PausePanel, which is given those buttons.
        cancelNewGame.onClick.AddListener(() => newGameDialog.SetActive(false));
        cancelExit.onClick.AddListener(() => exitDialog.SetActive(false));
        websiteLink.GetComponent<Button>().onClick.AddListener(() => websiteLink._OpenURL("https://example.com"));
    }

    /// <summary>
    /// Each location gets local variables, three cameras, the ant, scene props and a hidden video
    /// cutscene.
    /// </summary>
    static void Location(GameObject root)
    {
        // This makes 11 local variables with ids 0 to 10, all valued 0.
        SceneFile.Add<LocalVariables>(root, new { localVars = Enumerable.Range(0, 11).Select(i => new GVar(i)).ToArray() });

        // The framework's _Camera sits on GameCamera, with its Camera at orthographic size 6.
        // MainCamera follows it through attachedCamera.
        var gameCamera = Child(root, "GameCamera", true, typeof(Camera), typeof(_Camera));
        gameCamera.GetComponent<Camera>().orthographicSize = 6;
        var cameraObject = Child(root, "MainCamera", true, typeof(Camera));
        // The tag is what Unity's Camera.main looks for, so this camera is the one that lookup
        // returns.
        cameraObject.tag = "MainCamera";
        var mainCamera = SceneFile.Add<MainCamera>(cameraObject, new { attachedCamera = gameCamera.GetComponent<_Camera>() });
        cameraObject.AddComponent<MoveCamera>();
        SceneFile.Add<PinchToZoom>(cameraObject, new { mainCamera });
        var uiCamera = Child(root, "UICamera", true, typeof(Camera));
        SceneFile.Add<CameraSizeController>(uiCamera, new { camera = uiCamera.GetComponent<Camera>() });

        // The ant comes first, so the hint hotspot and the fall action list made in Ant are on
        // root before the props that follow.
        Ant(root);

        var sleepingAnt = Add<SpriteRenderer>(root, "SleepingAnt", new { sprite = new Sprite("FatAnt_000") });
        // The sleeping ant also becomes a hotspot with one inventory button.
        SceneFile.Add<TakeKuchka2WhileAntSleep>(sleepingAnt.gameObject, new { sleepedAnt = sleepingAnt }).gameObject
            .AddComponent<Hotspot>().invButtons.Add(new HotspotButton());
        SceneFile.Add<PlayCharacterSound>(sleepingAnt.gameObject, new { character = sleepingAnt, characterSound = Audio(root, "Snore", 0.5f), frameName = "FatAnt_210" });
        var spider = Add<SpriteRenderer>(root, "Spider", new { sprite = new Sprite("SPIDER_Idle_000") });
        // The drop animator is a separate child of root, not a child of the spider.
        SceneFile.Add<SpiderDropSync>(spider.gameObject, new { spiderSprite = spider, spiderAnimator = spider.gameObject.AddComponent<Animator>(), dropAnimator = Add<Animator>(root, "SpiderDrop") });
        var birds = Audio(root, "Birds", 5).gameObject;
        SceneFile.Add<Sound>(birds, new { soundType = SoundType.SFX });
        birds.AddComponent<StopSoundWhileAntWalking>();

        // The VideoPlayer child starts inactive. StreamVideo and VideoPlayer each get their own
        // "Cutscene" clip of length 8.
        var video = Child(root, "VideoCutscene");
        var videoPlayer = Child(video, "VideoPlayer", false, typeof(RawImage));
        SceneFile.Add<StreamVideo>(videoPlayer, new
        {
            image = videoPlayer.GetComponent<RawImage>(),
            videoClip = new VideoClip("Cutscene", 8),
            videoPlayer = SceneFile.Add<VideoPlayer>(videoPlayer, new { clip = new VideoClip("Cutscene", 8) }),
            audioSource = Audio(videoPlayer, "CutsceneAudio", 8),
        });
        // Background is passed as offWhileVideoPlaying.
        SceneFile.Add<CustomVideoPlayer>(video, new { videoplayerObject = videoPlayer, offWhileVideoPlaying = Child(video, "Background") });
    }

    /// <summary>
    /// Bubble, speech and hints each refer to the others. They are added empty first, then filled
    /// with SceneFile.Set. Because root is still inactive, none of them wakes half set.
    /// </summary>
    static void Ant(GameObject root)
    {
        var ant = Child(root, "Ant");
        var sprite = Child(ant, "Sprite", true, typeof(SpriteRenderer), typeof(Animator));
        var antSprite = SceneFile.Set(sprite.GetComponent<SpriteRenderer>(), new { sprite = new Sprite("AntIdle_D_000") });
        var animator = sprite.GetComponent<Animator>();
        // Index use: [0] and [1] are the D idles, [2] is DL, [3] is U, and [4] is UL, as split for
        // PlayerWaitAnimation below.
        string[] idleTriggers = { "AntYawn_D", "AntScratch_D", "AntYawn_DL", "AntLookAround_U", "AntLookAround_UL" };
        // Each idle trigger gets length 2, the same length as its sound clip further down.
        foreach (string trigger in idleTriggers) animator.clipLengths[trigger] = 2;
        animator.clipLengths["AntJump_DL"] = 1.85f;
        animator.clipLengths["AntJumpFall_DL"] = 3.35f;
        animator.clipLengths["AntWalkFall"] = 2.5f;
        var footsteps = Audio(ant, "Footsteps", 0.4f).gameObject;
        // Location scenes get their Player here, on the ant, since Build's default Player is only
        // for other scenes. Footsteps gets a Sound with no fields set.
        SceneFile.Add<Player>(ant, new { spriteChild = sprite.transform, soundChild = SceneFile.Add<Sound>(footsteps), walkSound = Clip("AntStep", 0.4f) });

        var bubble = ant.AddComponent<AntBubble>();
        var speech = ant.AddComponent<AntSpeech>();
        var hints = ant.AddComponent<AntHintsManager>();
        var bubbleParent = Add<SpriteRenderer>(ant, "Bubble");
        SceneFile.Set(bubble, new
        {
            antTransform = ant.transform,
            bubbleAnimator = Add<Animator>(bubbleParent.gameObject, "BubbleAnimator"),
            allThoughts = Enumerable.Range(0, 10).Select(i => new Sprite("Thought" + i)).ToArray(),
            bubbleContent = Add<SpriteRenderer>(bubbleParent.gameObject, "BubbleContent", null, false),
            bubbleParent,
            audioSource = Audio(ant, "BubbleSound"),
            startAudioClip = Clip("BubbleStart"),
            stopAudioClip = Clip("BubbleStop"),
            antSpeech = speech,
            antHintsManager = hints,
        });
        var speechParent = Child(ant, "Speech");
        SceneFile.Set(speech, new
        {
            antTransform = ant.transform,
            allSpeeches = Enumerable.Range(0, 10).Select(i => new Sprite("Speech" + i)).ToArray(),
            speechContent = Add<SpriteRenderer>(speechParent, "SpeechContent", null, false),
            speechParent = speechParent.transform,
            audioSource = Audio(ant, "SpeechSound"),
            startAudioClip = Clip("SpeechStart"),
            stopAudioClip = Clip("SpeechStop"),
            antBubble = bubble,
            antHintsManager = hints,
        });
        var hintParent = Child(ant, "HintBubble");
        // The hint content starts hidden. HintText under it carries a TextMesh and a Renderer for
        // SpriteText.
        var hintContent = Add<SpriteRenderer>(hintParent, "HintContent", null, false);
        var hintText = Child(hintContent.gameObject, "HintText", true, typeof(TextMesh), typeof(Renderer));
        // "D2" pads to two digits, so 1 gives "Hint01" and 21 gives "Hint21", making 21 hints.
        // Each reaction asset has one action that sets the Animator trigger of its own name.
        SceneFile.Set(hints, new
        {
            antTransform = ant.transform,
            hintParent = hintParent.transform,
            hintContent,
            hintHotspot = Add<Hotspot>(root, "HintHotspot"),
            allHints = Enumerable.Range(1, 21).Select(i => new Hint { hintSprite = new Sprite("Hint" + i.ToString("D2")) }).ToArray(),
            hintAnimator = hintContent.gameObject.AddComponent<Animator>(),
            hintAnimatorController = new RuntimeAnimatorController { name = "Hint" },
            hintTimeAnimatorController = new RuntimeAnimatorController { name = "HintTime" },
            timeBackground = new Sprite("HintTimeBackground"),
            timeBeforeNextHint = 1f,
            spriteText = SceneFile.Add<SpriteText>(hintText, new { textMesh = hintText.GetComponent<TextMesh>() }),
            audioSource = Audio(ant, "HintSound"),
            startAudioClip = Clip("HintStart"),
            stopAudioClip = Clip("HintStop"),
            antReactions = new[] { "AntThink", "AntShrug" }.Select(t => (ScriptableObject)new ActionListAsset { name = t, actions = { () => animator.SetTrigger(t) } }).ToArray(),
            antSpeech = speech,
            antBubble = bubble,
        });

        // The space-separated names become nine clips, from "AntClapping" to "AntSuka".
        SceneFile.Add<AntReactions>(ant, new { audioSource = Audio(ant, "ReactionSound"), audioClips = "Clapping Coocoo EyeBrow Eye Face RolledEyes Think Facepalm Suka".Split(' ').Select(n => Clip("Ant" + n)).ToArray(), antSpriteRenderer = antSprite });
        SceneFile.Add<PlayerClimbingAnimation>(ant, new { antClimbSound = Clip("AntClimb", 0.5f) });
        // The jump clips pair with the AntJump_DL and AntJumpFall_DL lengths of 1.85 and 3.35 set
        // above.
        SceneFile.Add<PlayerJumpAnimation>(ant, new { antAnimator = animator, audioSource = Audio(ant, "JumpSound"), audioClips = new[] { Clip("AntJump"), Clip("AntJumpFall") } });
        // Running this list sets the game state back to Normal. It is passed as
        // waitUntilFinishInteraction.
        var fallActions = Add<ActionList>(root, "AntFallActions");
        fallActions.actions.Add(() => KickStarter.stateHandler.gameState = GameState.Normal);
        SceneFile.Add<PlayerMoveAnimation>(ant, new { antAnimator = animator, waitUntilFinishInteraction = fallActions, antFallAS = Audio(ant, "FallSound") });
        SceneFile.Add<PlayerWaitAnimation>(ant, new
        {
            antSprite,
            antAnimator = animator,
            audioSource = Audio(ant, "IdleSound"),
            audioClips = idleTriggers.Select(t => Clip(t, 2)).ToArray(),
            triggersNamesIdleD = idleTriggers.Take(2).ToArray(),
            triggersNamesIdleDL = new[] { idleTriggers[2] },
            triggersNamesIdleU = new[] { idleTriggers[3] },
            triggersNamesIdleUL = new[] { idleTriggers[4] },
        });
        SceneFile.Add<AntHotspot>(ant, new { antTransform = ant.transform, antHotspotTransform = Child(ant, "AntHotspot").transform });
    }

    /// <summary>
    /// The intro root holds a Player, an active video object playing a length-45 "Intro" clip with
    /// matching audio, and subtitles. IntroVideoPlayerController waits on that StreamVideo and then
    /// loads 1_LOCATION.
    /// </summary>
    static void Intro(GameObject root)
    {
        root.AddComponent<Player>();
        var videoObject = Child(root, "IntroVideoPlayer", true, typeof(RawImage));
        var video = SceneFile.Add<StreamVideo>(videoObject, new
        {
            image = videoObject.GetComponent<RawImage>(),
            videoClip = new VideoClip("Intro", 45),
            videoPlayer = SceneFile.Add<VideoPlayer>(videoObject, new { clip = new VideoClip("Intro", 45) }),
            audioSource = Audio(root, "IntroAudio", 45),
        });
        Add<SubtitlesController>(root, "Subtitles", new { text = Add<Text>(root, "SubtitlesText") });
        SceneFile.Add<IntroVideoPlayerController>(root, new { streamVideo = video });
    }

    static void Splash(GameObject root)
    {
        // The splash content starts hidden, and SplashScreenController is given it along with its
        // message and permission button.
        var content = Child(root, "Content", false);
        SceneFile.Add<SplashScreenController>(root, new { content, message = Add<Text>(content, "Message"), askForPermission = MakeButton(content, "ManagePermission") });
    }
}
