/*
 * Drives the mobile buttons, the inventory menu, the video cutscene, the confirm panel and the
 * pause-menu animations through clicks, pointer events, game-state changes and host time. The
 * inventory is looked up by name through PlayerMenus, and its visibility is the main thing
 * checked. Several tests switch KickStarter's game state to Cutscene and back to Normal to show
 * which buttons refuse while a cutscene runs.
 */
using AC;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ButtonTests : GameTest
{
    /// <summary>
    /// This is the container of all mobile buttons; its active flag is what the per-scene checks
    /// read.
    /// </summary>
    static GameObject Content => Find("MobileButtons");
    static Menu Inventory => PlayerMenus.GetMenuWithName("InventoryUp");
    /// <summary>
    /// Invoking onClick calls the listeners directly, bypassing raycasts and the button's
    /// interactable state.
    /// </summary>
    static void Click(string button) => Find<Button>(button).onClick.Invoke();

    [Fact]
    public void TheButtonsShowPerSceneInTheirColour()
    {
        Load("2_LOCATION");
        Assert.True(Content.activeSelf);
        Assert.Equal(Color.white, Find<Image>("OpenInventoryImage").color);
        // 6_LOCATION colours its buttons black, where 2_LOCATION uses white.
        Load("6_LOCATION");
        Assert.True(Content.activeSelf);
        Assert.Equal(Color.black, Find<Button>("Hint").targetGraphic.color);
        Load("MainMenu");
        Assert.False(Content.activeSelf);

        // In 1_LOCATION the buttons stay hidden until local variable 8 is 1 and the game is back
        // in Normal state. The cutscene step shows that setting the local alone is not enough.
        Load("1_LOCATION");
        Host.Run(2);
        Assert.False(Content.activeSelf);
        KickStarter.localVariables.localVars[8].val = 1;
        KickStarter.stateHandler.gameState = GameState.Cutscene;
        Host.Run(1);
        Assert.False(Content.activeSelf);
        KickStarter.stateHandler.gameState = GameState.Normal;
        Host.Run(1);
        Assert.True(Content.activeSelf);
    }

    [Fact]
    public void MenuAndInventoryButtonsClickOrRefuse()
    {
        Load("2_LOCATION");
        IntroVideoPlayerController.IntroWasShowed = true;
        Host.MoveMouse(new Vector3(0, 1000));
        Click("OpenInventory");
        Assert.True(Inventory.IsVisible() && Find<AudioSource>("ClickSound").isPlaying);
        Assert.True(Find("CloseInventory").activeSelf && Find("Hint").activeSelf && !Find("OpenInventory").activeSelf);
        Click("CloseInventory");
        Assert.True(Inventory.IsOff() && Find("OpenInventory").activeSelf && !Find("Hint").activeSelf);

        // During a cutscene the open click is refused, and the error sound plays instead of the
        // click sound.
        KickStarter.stateHandler.gameState = GameState.Cutscene;
        Click("OpenInventory");
        Assert.True(Inventory.IsOff() && Find<AudioSource>("ErrorSound").isPlaying);
        KickStarter.stateHandler.gameState = GameState.Normal;

        Click("OpenInventory");
        // While processing is set, the inventory stays open even after the mouse moves to y 800.
        // It closes on the first step after the flag clears.
        InventoryItemHelper.processing = true;
        Host.MoveMouse(new Vector3(0, 800));
        Host.Step();
        Assert.True(Inventory.IsVisible());
        InventoryItemHelper.processing = false;
        Host.Step();
        Assert.True(Inventory.IsOff());

        // A pointer-down sets the static user-click flag, which clears by itself within 0.12 s.
        Host.PointerDown(Find("OpenMenu"));
        Assert.True(MobileInputButtons._userClick);
        Host.Run(0.12f);
        Assert.False(MobileInputButtons._userClick);
        Click("OpenMenu");
        Host.Run(0.1f);
        Assert.True(PausePanel.Instance.PanelEnabled());
    }

    /// <summary>
    /// Each row loads a scene, starts either a climb or a cutscene, then presses the inventory
    /// button. The last row shows that in 1_LOCATION, local variable 7 set to 1 lets the inventory
    /// open during a climb.
    /// </summary>
    [Theory]
    [InlineData("2_LOCATION", "cutscene", true)]
    [InlineData("4_LOCATION", "climbing", true)]
    [InlineData("1_LOCATION", "climbing", true)]
    [InlineData("1_LOCATION", "climbing local7", false)]
    public void TheInventoryIsKeptClosedInCutscenesAndWhileClimbing(string scene, string state, bool closed)
    {
        Load(scene);
        Host.MoveMouse(new Vector3(0, 1000));
        if (state.Contains("local7")) KickStarter.localVariables.localVars[7].val = 1;
        if (state.StartsWith("climbing")) Find("Ant").SendMessage("AntClimbUp", 1);
        else KickStarter.stateHandler.gameState = GameState.Cutscene;
        ShowInventoryHelper.Instance.OnInventoryButtonPressed(true);
        Host.Step();
        Assert.Equal(closed, Inventory.IsOff());
    }

    /// <summary>
    /// PlayAudio plays only in location scenes, and only once until SetAudioPlayState(false) rearms
    /// it. Stopping the source alone does not rearm it.
    /// </summary>
    [Fact]
    public void TheInventorySoundPlaysOncePerResetInLocationScenes()
    {
        Load("MainMenu");
        var audio = Find<AudioSource>("InventorySound");
        ShowInventoryHelper.Instance.PlayAudio();
        Assert.False(audio.isPlaying);
        Load("2_LOCATION");
        ShowInventoryHelper.Instance.PlayAudio();
        Assert.True(audio.isPlaying);
        audio.Stop();
        ShowInventoryHelper.Instance.PlayAudio();
        Assert.False(audio.isPlaying);
        ShowInventoryHelper.Instance.SetAudioPlayState(false);
        ShowInventoryHelper.Instance.PlayAudio();
        Assert.True(audio.isPlaying);
    }

    [Fact]
    public void AVideoCutsceneHidesTheButtonsAndClosesTheInventoryAfter()
    {
        Load("2_LOCATION");
        Host.MoveMouse(new Vector3(0, 1000));
        Click("OpenInventory");
        // Starting the video hides the buttons at once and keeps the background for about 0.1 s
        // while the player prepares. By 0.15 s both the video and its audio play, with the audio
        // at the SFX volume.
        Find("VideoCutscene").SendMessage("PlayVideo");
        var video = Find<StreamVideo>("VideoPlayer");
        Assert.True(video.gameObject.activeSelf && Find("Background").activeSelf && !Content.activeSelf);
        Host.Run(0.1f);
        Assert.False(Find("Background").activeSelf);
        Assert.True(video.isPreparing);
        Host.Run(0.05f);
        Assert.True(video.isPlaying && video.image.enabled && video.image.texture != null);
        Assert.True(Find<AudioSource>("CutsceneAudio").isPlaying && Find<AudioSource>("CutsceneAudio").volume == PausePanel.SFXVolume);
        // After 8 s the clip has ended, but the buttons return only on StopVideo, which also
        // closes the inventory that was opened earlier.
        Host.Run(8);
        Assert.False(video.isPlaying);

        Find("VideoCutscene").SendMessage("StopVideo");
        Assert.True(Find("Background").activeSelf && Content.activeSelf && !video.gameObject.activeSelf);
        Assert.True(Inventory.IsOff());
    }

    [Fact]
    public void TheConfirmPanelCountsDownAndHides()
    {
        Load("2_LOCATION");
        // Passing true includes inactive children, so the panel is found even while it is hidden.
        var panel = Scenes.menu.GetComponentsInChildren<ConfirmControllerPanel>(true)[0];
        var text = Find<Text>("ConfirmTimer");
        panel.Show();
        Assert.Equal("10", text.text);
        // The counter reads 10 at Show and 1 after 9.05 s, so it shows whole seconds left. A
        // second Show resets it to 10, and a full 10 s hides the panel.
        Host.Run(9.05f);
        Assert.Equal("1", text.text);
        panel.Show();
        Assert.Equal("10", text.text);
        Host.Run(10);
        Assert.False(panel.gameObject.activeSelf);

        panel.Show();
        // Pressing InteractionA dismisses the panel on the next step.
        Host.PressButton("InteractionA");
        Host.Step();
        Assert.False(panel.gameObject.activeSelf);
    }

    [Fact]
    public void MenuItemsEaseInAndCrossOutButtonsFindTheirButton()
    {
        Load("2_LOCATION");
        var item = Find<RectTransform>("AntPicture");
        // The item is moved off its resting place first, so the ease-in has a distance to cover.
        item.anchoredPosition = new Vector2(0, -300);
        Find("PausePanel").SetActive(true);
        Host.Run(2);
        // After 2 s the item sits within 0.1 of (0, 120) at unit scale. Re-enabling the panel puts
        // it back at (0, -300) and double scale, so the ease restarts on every enable.
        Assert.True((item.anchoredPosition - new Vector2(0, 120)).magnitude < 0.1f && (item.localScale - Vector3.one).magnitude < 0.01f);
        Find("PausePanel").SetActive(false);
        Find("PausePanel").SetActive(true);
        Assert.Equal(new Vector2(0, -300), item.anchoredPosition);
        Assert.Equal(Vector3.one * 2, item.localScale);
        Find("AboutPanel").SetActive(true);
        // Once AboutPanel is active, the CrossOutButton on Credits refers to the Button on the
        // same object.
        Assert.Equal(Find<Button>("Credits"), Find<CrossOutButton>("Credits").button);
    }
}
