/*
 * Covers the pause menu, saving and loading, and the settings panel. Pause tests press Escape,
 * allow 0.1 s, then read PausePanel's active state, KickStarter.isACOn, the autosave and the
 * MenuSound clip; a refusal shows up as the Error clip with no save. Save tests call AutoSave
 * directly or send messages to the kept menu object. Settings tests move sliders and language
 * buttons, then read PausePanel's statics and KickStarter's options.
 */
using System.IO;
using AC;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PauseMenuTests : GameTest
{
    static GameObject Panel => Find("PausePanel");
    static AudioSource MenuSound => Find<AudioSource>("MenuSound");
    static void Click(string button) => Find<Button>(button).onClick.Invoke();

    /// <summary>
    /// The menu state is checked 0.1 s after the key press.
    /// </summary>
    static void Escape()
    {
        Host.PressKey(KeyCode.Escape);
        Host.Run(0.1f);
    }

    [Fact]
    public void EscapeOpensTheMenuSavingFirstAndContinueClosesIt()
    {
        Load("2_LOCATION");
        IntroVideoPlayerController.IntroWasShowed = true;
        bool paused = false;
        // The listener records whether isACOn was still true and no save file existed when OnPause
        // fired. The assert therefore shows that the pause event comes before both the save and
        // the switch-off.
        CustomEventManager.OnPause.AddListener(() => paused = KickStarter.isACOn && !File.Exists(SaveSystem.GetSaveFilename(1)));

        Escape();

        Assert.True(paused && Panel.activeSelf && !KickStarter.isACOn);
        Assert.True(AutoSave.HasSavedGame());
        Assert.False(Find("MobileButtons").activeSelf);
        Assert.False(Find("SavingLogo").activeSelf);
        // The saving logo is not shown at the moment the menu opens; it is visible after 1 s.
        Host.Run(1);
        Assert.True(Find("SavingLogo").activeSelf);

        Click("Continue");
        Assert.False(Panel.activeSelf);
        Assert.True(KickStarter.isACOn && Find("MobileButtons").activeSelf);

        Escape();
        // With global 20 set, the next Escape closes the menu, but isACOn stays false.
        GlobalVariables.SetBooleanValue(20, true);
        Escape();
        Assert.False(Panel.activeSelf);
        Assert.False(KickStarter.isACOn);
    }

    /// <summary>
    /// Each row gives a scene and a space-separated state. Numbers are global booleans to set; the
    /// words select a climb, a cutscene, a missing intro, or leaving local variable 8 unset.
    /// </summary>
    [Theory]
    [InlineData("2_LOCATION", "36")]
    [InlineData("Titles", "")]
    [InlineData("2_LOCATION", "climbing")]
    [InlineData("2_LOCATION", "cutscene")]
    [InlineData("2_LOCATION", "no intro")]
    [InlineData("1_LOCATION", "34")]
    [InlineData("1_LOCATION", "21")]
    [InlineData("1_LOCATION", "21 34 local8")]
    public void EscapeIsRefusedWithTheErrorSound(string scene, string state)
    {
        Load(scene);
        IntroVideoPlayerController.IntroWasShowed = state != "no intro";
        foreach (string id in state.Split(' ')) if (int.TryParse(id, out int global)) GlobalVariables.SetBooleanValue(global, true);
        // Local 8 is set in 1_LOCATION unless the row names local8. So the row with 21, 34 and
        // local8 still refuses, while the next test opens the menu with all three set.
        if (scene == "1_LOCATION" && !state.Contains("local8")) KickStarter.localVariables.localVars[8].val = 1;
        if (state == "climbing") Find("Ant").SendMessage("AntClimbUp", 2);
        if (state == "cutscene") KickStarter.stateHandler.gameState = GameState.Cutscene;

        Escape();

        Assert.False(Panel.activeSelf);
        Assert.Equal("Error", MenuSound.clip.name);
        Assert.False(AutoSave.HasSavedGame());
        // TryToSaveGame also refuses in each of these states.
        Assert.False(PausePanel.Instance.TryToSaveGame());
    }

    /// <summary>
    /// 1_LOCATION opens the menu only once globals 21 and 34 and local variable 8 are all set.
    /// </summary>
    [Fact]
    public void OneLocationOpensWithGlobals21And34AndLocal8()
    {
        Load("1_LOCATION");
        IntroVideoPlayerController.IntroWasShowed = true;
        GlobalVariables.SetBooleanValue(21, true);
        GlobalVariables.SetBooleanValue(34, true);
        KickStarter.localVariables.localVars[8].val = 1;
        Escape();
        Assert.True(Panel.activeSelf);
    }

    [Fact]
    public void PanelsOpenAndCloseAndEscapeClosesTheTopOneFirst()
    {
        Load("2_LOCATION");
        IntroVideoPlayerController.IntroWasShowed = true;
        // Settings hides the button column by 0.2 s and shows a fully scaled panel by 0.4 s.
        Escape();
        Click("Settings");
        Host.Run(0.2f);
        Assert.False(Find("Buttons").activeSelf);
        Host.Run(0.2f);
        Assert.True(Find("SettingsPanel").activeSelf && Find("SettingsPanel").transform.localScale.x >= 1);
        Click("Gamepad");
        // Escape closes only the top panel: the gamepad panel goes first, after a 0.3 s close, and
        // the settings panel goes on the next Escape.
        Escape();
        Assert.True(Find("GamepadSettingsPanel").activeSelf && Panel.activeSelf);
        Host.Run(0.3f);
        Assert.True(Find("SettingsPanel").activeSelf && !Find("GamepadSettingsPanel").activeSelf);
        Escape();
        Host.Run(0.3f);
        Assert.True(Find("Buttons").activeSelf && !Find("SettingsPanel").activeSelf);

        Click("About");
        Host.Run(0.4f);
        Assert.True(Find("AboutPanel").activeSelf);
        Escape();
        Host.Run(0.3f);
        // HowToPlay swaps out MainContent at once, and Escape swaps it back at once.
        Click("HowToPlay");
        Assert.True(Find("HowToPlayPanel").activeSelf && !Find("MainContent").activeSelf);
        Escape();
        Assert.True(Find("MainContent").activeSelf && !Find("HowToPlayPanel").activeSelf);

        // Cancelling either dialog leaves the scene loaded and requests no quit, and Escape also
        // closes the exit dialog. ConfirmExit requests a quit.
        Click("Exit");
        Click("CancelExit");
        Assert.False(Find("ExitDialog").activeSelf);
        Click("NewGame");
        Assert.True(Find("NewGameDialog").activeSelf);
        Click("CancelNewGame");
        Assert.False(Find("NewGameDialog").activeSelf || Application.quitRequested);
        Assert.Equal("2_LOCATION", Scenes.scene.name);
        Click("Exit");
        Assert.True(Find("ExitDialog").activeSelf);
        Escape();
        Assert.True(Panel.activeSelf && !Find("ExitDialog").activeSelf);
        Click("Exit");
        Click("ConfirmExit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void TheStartOpensTheMainMenuOrContinuesTheSavedGame()
    {
        // Starting through Program.Main logs the Splash scene, then shows the menu panel without
        // Continue and with KickStarter.isACOn false.
        Program.Main(new[] { "0.1" });
        Assert.True(Logged("Loaded scene Splash") && Panel.activeSelf && !Find("Continue").activeSelf && !KickStarter.isACOn);
        Assert.Equal(Color.white, Find<Text>("NewGameText").color);
        Assert.True(Find<AudioSource>("MenuMusic").isPlaying);
        Escape();
        Assert.Equal("Error", MenuSound.clip.name);
        Click("NewGame");
        Assert.Equal("IntroVideo", Scenes.scene.name);
        // NewGame plays the intro video, which hands over to 1_LOCATION within 46 s.
        Host.Run(46);
        Assert.Equal("1_LOCATION", Scenes.scene.name);

        // Escape in 5_LOCATION with global 12 set saves the game. After a restart, loading the
        // first build scene returns to 5_LOCATION with 12 restored.
        Load("5_LOCATION");
        GlobalVariables.SetBooleanValue(12, true);
        Escape();
        Scenes.Start(true);
        Load(Scenes.BuildList[0]);
        Host.Run(0.1f);
        Assert.Equal("5_LOCATION", Scenes.scene.name);
        Assert.True(GlobalVariables.GetBooleanValue(12));
    }

    [Fact]
    public void AppPauseInALocationAndTheTitlesScreenOpenTheMenu()
    {
        Load("2_LOCATION");
        IntroVideoPlayerController.IntroWasShowed = true;
        // OnApplicationPause saves at once, and the panel appears after 0.1 s.
        Host.SendApplicationMessage("OnApplicationPause", true);
        Assert.True(AutoSave.HasSavedGame());
        Host.Run(0.1f);
        Assert.True(Panel.activeSelf);

        Load("Titles");
        Assert.False(Panel.activeSelf);
        PausePanel.Instance.ShowOnTitlesScreen();
        Host.Run(0.1f);
        Assert.True(Panel.activeSelf);
        Assert.False(Find("Continue").activeSelf);
    }
}

/// <summary>
/// Checks AutoSave directly and through the delayed and repeating save messages.
/// </summary>
public class SaveTests : GameTest
{
    [Fact]
    public void ASavedGameIsFoundAndLoadsItsGlobalsAndScene()
    {
        Load("3_LOCATION");
        GlobalVariables.SetBooleanValue(12, true);
        // No save exists before SaveGame is called.
        Assert.False(AutoSave.HasSavedGame());
        AutoSave.SaveGame();
        Assert.True(AutoSave.HasSavedGame());

        Load("5_LOCATION");
        GlobalVariables.SetBooleanValue(12, false);
        // LoadGame switches back to the saved scene and restores global 12, overriding the false
        // set just before.
        AutoSave.LoadGame();

        Assert.Equal("3_LOCATION", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(GlobalVariables.GetBooleanValue(12));
    }

    [Fact]
    public void DelayedAndRepeatedSavesByMessage()
    {
        Load("2_LOCATION");
        // SaveAfterDelay with 3 saves between 2.9 s and 3.1 s.
        Scenes.menu.SendMessage("SaveAfterDelay", 3);
        Host.Run(2.9f);
        Assert.False(AutoSave.HasSavedGame());
        Host.Run(0.2f);
        Assert.True(AutoSave.HasSavedGame());

        Host.MoveMouse(new Vector3(0, 1000));
        // While the inventory is open, the repeating autosave holds off. It saves within 0.1 s of
        // the inventory closing, then again 10 s later: not at 9.8 s, but by 10 s.
        PlayerMenus.GetMenuWithName("InventoryUp").TurnOn();
        Scenes.menu.SendMessage("StartAutoSaveWithDelay", 10);
        Debug.logs.Clear();
        Host.Run(5);
        Assert.False(Logged("SaveGame"));
        PlayerMenus.GetMenuWithName("InventoryUp").TurnOff();
        Host.Run(0.1f);
        Assert.True(Logged("SaveGame"));
        Debug.logs.Clear();
        Host.Run(9.8f);
        Assert.False(Logged("SaveGame"));
        Host.Run(0.2f);
        Assert.True(Logged("SaveGame"));
    }
}

public class SettingsTests : GameTest
{
    [Fact]
    public void VolumeSlidersStoreAndScaleTheSounds()
    {
        // Before any scene loads, the defaults are 0.6 for music and 0.9 for SFX.
        Assert.Equal((0.6f, 0.9f), (PausePanel.MusicVolume, PausePanel.SFXVolume));
        Load("2_LOCATION");
        Assert.Equal(0.6f, KickStarter.options.volumes[SoundType.Music]);
        var music = Find<Sound>("LocationMusic0");
        var birds = Find<Sound>("Birds");
        birds.relativeVolume = 0.5f;

        // Sliders write straight into PausePanel and KickStarter's options. With music at 0.3,
        // LocationMusic0 gets a max of 0.15. Birds, at relative volume 0.5, gets 0.4 × 0.5 = 0.2,
        // and Snore takes SFX 0.4 as is.
        Find<Slider>("MusicSlider").value = 0.3f;
        Find<Slider>("SFXSlider").value = 0.4f;

        Assert.Equal((0.3f, 0.4f), (PausePanel.MusicVolume, PausePanel.SFXVolume));
        Assert.Equal(0.15f, music.maxVolume, 3);
        Assert.Equal(0.15f, music.GetComponent<AudioSource>().volume, 3);
        Assert.Equal(0.2f, birds.maxVolume, 3);
        Assert.Equal(0.3f, KickStarter.options.volumes[SoundType.Music]);
        Assert.Equal(0.4f, KickStarter.options.volumes[SoundType.SFX]);
        Assert.Equal(0.4f, Find<AudioSource>("Snore").volume);
    }

    [Fact]
    public void LanguageButtonsStepAndWrapThroughTheLanguages()
    {
        // A German system language selects German first, and Next goes to Italian. With the index
        // forced to 0, Previous wraps to Finnish and Next returns to English at index 0. The
        // listener counts three change events over the three clicks.
        Application.systemLanguage = SystemLanguage.German;
        Load("MainMenu");
        var name = Find<Text>("LanguageName");
        Assert.Equal("German", name.text);
        int changes = 0;
        LocalizationManager.instance.onLocalizationChanged.AddListener(() => changes++);

        Find<Button>("NextLanguage").onClick.Invoke();
        Assert.Equal("Italian", name.text);
        PausePanel.LanguageIndex = 0;
        Find<Button>("PreviousLanguage").onClick.Invoke();
        Assert.Equal("Finnish", name.text);
        Find<Button>("NextLanguage").onClick.Invoke();
        Assert.Equal("English", name.text);
        Assert.Equal((0, 3), (PausePanel.LanguageIndex, changes));
    }
}
