/*
 * Checks the location music playlist, the rate-us prompt, link and cursor messages, and the
 * camera's size, sway and zoom. Music tests treat LocationMusic0 to LocationMusic2 as the
 * playlist. Rate-us tests set the platform, send ShowReviewDialog and read the recorded alert,
 * URLs or review requests. Camera tests drive the host screen size, keys and touches, then read
 * orthographicSize on GameCamera and UICamera.
 */
using System.Linq;
using AC;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MusicTests : GameTest
{
    static Sound Track(int i) => Find<Sound>("LocationMusic" + i);
    /// <summary>
    /// Single throws unless exactly one of the three tracks is playing, so every call also asserts
    /// that.
    /// </summary>
    static int Playing() => Enumerable.Range(0, 3).Single(i => Track(i).IsPlaying());

    [Fact]
    public void LocationTracksPlayTwiceEachWithFadesThenTheNext()
    {
        Load("3_LOCATION");
        // Track 0 plays at a volume between 0.4 and 0.6 at 1.5 s and is still playing at 21.5 s.
        // By 23.1 s track 1 has taken over, and 46 s later the list has come back to track 0.
        Host.Run(1.5f);
        Assert.Equal(0, Playing());
        Assert.InRange(Track(0).GetComponent<AudioSource>().volume, 0.4f, 0.6f);
        Host.Run(20);
        Assert.True(Track(0).IsPlaying());
        Assert.InRange(Track(0).GetComponent<AudioSource>().volume, 0.4f, 0.6f);
        Host.Run(1.6f);
        Assert.Equal(1, Playing());
        Host.Run(46);
        Assert.Equal(0, Playing());

        // 5_LOCATION is also playing track 0 right after it loads.
        Load("5_LOCATION");
        Assert.Equal(0, Playing());
    }

    [Fact]
    public void TheTrackIndexIsStoredWhenTheManagerIsDisabled()
    {
        Load("3_LOCATION");
        Host.Run(23.1f);
        // At 23.1 s track 1 is playing. After a restart, 3_LOCATION resumes on track 1, so the
        // index outlives the restart.
        Scenes.Start(restart: true);
        Load("3_LOCATION");
        Assert.Equal(1, Playing());
    }

    [Theory]
    [InlineData("MainMenu", 0)]
    [InlineData("1_LOCATION", 0)]
    [InlineData("6_LOCATION", 0)]
    [InlineData("Titles", 0)]
    [InlineData("2_LOCATION", 6)]
    [InlineData("2_LOCATION", 18)]
    [InlineData("2_LOCATION", 19)]
    public void SomeScenesStopTheMusic(string scene, int global)
    {
        // Music is started in 3_LOCATION first, so each row shows that the listed scene, or
        // 2_LOCATION with that global set, stops it.
        Load("3_LOCATION");
        Host.Run(1);
        if (global > 0) GlobalVariables.SetBooleanValue(global, true);
        Load(scene);
        Assert.DoesNotContain(Enumerable.Range(0, 3), i => Track(i).IsPlaying());
    }

    [Fact]
    public void FadeMessagesFadeAllOutAndTheCurrentIn()
    {
        Load("3_LOCATION");
        Host.Run(4);
        // FadeOutMusic silences the track within 1.1 s, and FadeInMusic brings the current track
        // back to its max volume within 3 s.
        Scenes.menu.SendMessage("FadeOutMusic");
        Host.Run(1.1f);
        Assert.False(Track(0).IsPlaying());
        Scenes.menu.SendMessage("FadeInMusic");
        Host.Run(3);
        Assert.Equal(0, Playing());
        Assert.Equal(Track(0).maxVolume, Track(0).GetComponent<AudioSource>().volume);
    }
}

public class RateUsTests : GameTest
{
    /// <summary>
    /// Sets the platform first, then sends the message to the kept menu object.
    /// </summary>
    static void ShowReviewDialog(RuntimePlatform platform)
    {
        Application.platform = platform;
        Scenes.menu.SendMessage("ShowReviewDialog");
    }

    [Fact]
    public void AndroidAsksUntilAnsweredAndOkOpensTheStore()
    {
        Load("2_LOCATION");
        ShowReviewDialog(RuntimePlatform.Android);
        Assert.Equal(new[] { "Please tell us how much you loved AntVentor", "Rate AntVentor", "OK", "No, thank you", "Later" }, AndroidNativeFunctions.alert);
        // Later keeps the prompt coming back. OK opens the store link, and afterwards the dialog
        // shows no alert.
        AndroidNativeFunctions.Answer("Later");
        ShowReviewDialog(RuntimePlatform.Android);
        AndroidNativeFunctions.Answer("OK");
        Assert.Equal(new[] { "market://details?q=pname:com.RallaVik.AntVentor/" }, Application.openedURLs);
        ShowReviewDialog(RuntimePlatform.Android);
        Assert.Null(AndroidNativeFunctions.alert);

        // Rearming the prompt with isAmazonBuild set makes OK open a different store link, which
        // is recorded second.
        AntGameHelper.ShouldShowRateUs = true;
        RuntimeSettings.Instance.isAmazonBuild = true;
        ShowReviewDialog(RuntimePlatform.Android);
        AndroidNativeFunctions.Answer("OK");
        Assert.Equal("http://www.amazon.com/gp/mas/dl/android?p=com.RallaVik.AntVentor", Application.openedURLs[1]);
    }

    [Fact]
    public void NoThankYouStopsThePromptsAndOtherPlatformsAskTheirOwnWay()
    {
        Load("2_LOCATION");
        ShowReviewDialog(RuntimePlatform.Android);
        // No, thank you clears ShouldShowRateUs and opens nothing. The iPhone request is then
        // still counted once, and Windows shows no alert.
        AndroidNativeFunctions.Answer("No, thank you");
        Assert.False(AntGameHelper.ShouldShowRateUs);
        Assert.Empty(Application.openedURLs);
        ShowReviewDialog(RuntimePlatform.IPhonePlayer);
        Assert.Equal(1, NativeReviewRequest.requests);
        AntGameHelper.ShouldShowRateUs = true;
        ShowReviewDialog(RuntimePlatform.WindowsPlayer);
        Assert.Null(AndroidNativeFunctions.alert);
    }

    [Fact]
    public void LinksAndCutsceneCursorMessages()
    {
        Load("2_LOCATION");
        Find<Button>("Website").onClick.Invoke();
        Assert.Equal(new[] { "https://example.com" }, Application.openedURLs);
        // SetEmptyCutsceneCursor sets the wait icon's size to zero, and SetNonEmptyCutsceneCursor
        // sets it back to the walk icon's 0.07.
        KickStarter.cursorManager.walkIcon.size = 0.07f;
        Scenes.menu.SendMessage("SetEmptyCutsceneCursor");
        Assert.Equal(0, KickStarter.cursorManager.waitIcon.size);
        Scenes.menu.SendMessage("SetNonEmptyCutsceneCursor");
        Assert.Equal(0.07f, KickStarter.cursorManager.waitIcon.size);
    }
}

public class CameraTests : GameTest
{
    static MainCamera Main => Find<MainCamera>("MainCamera");
    static Camera Game => Find<Camera>("GameCamera");

    [Fact]
    public void TheScreenShapeSetsTheCameraSize()
    {
        // The UI camera has size 11 at the host's default screen and 9 on a 1080 × 1920 portrait
        // screen.
        Load("2_LOCATION");
        Host.Step();
        Assert.Equal(11, Find<Camera>("UICamera").orthographicSize);
        (Screen.width, Screen.height) = (1080, 1920);
        Host.Step();
        Assert.Equal(9, Find<Camera>("UICamera").orthographicSize);
    }

    [Fact]
    public void TheSwayRestartsOnceANewCameraSettles()
    {
        Load("2_LOCATION");
        // The scene starts with a slow up-down sway at 0.05. Attaching another camera stops the
        // sway, and it resumes, logging CameraChanged, within 0.3 s.
        Assert.True(Main.IsShaking() && Main.shakeIntensity == 0.05f && Main.shakeEffect == CameraShakeEffect.UpDownSlowly);
        var other = new GameObject("OtherCamera", typeof(Camera), typeof(_Camera));
        other.GetComponent<Camera>().orthographicSize = 8;
        Main.attachedCamera = other.GetComponent<_Camera>();
        Host.Step();
        Assert.False(Main.IsShaking());
        Host.Run(0.3f);
        Assert.True(Logged("CameraChanged") && Main.IsShaking());
    }

    [Fact]
    public void AltKeysZoomInTheEditorWithinTheLimits()
    {
        // In the editor, holding RightAlt shrinks the size from 6 to about 5 in 1 s and stops at
        // 3. LeftAlt held for 4 s grows it and stops at 6.
        Application.isEditor = true;
        Load("2_LOCATION");
        Host.HoldKey(KeyCode.RightAlt, true);
        Host.Run(1);
        Assert.InRange(Game.orthographicSize, 4.95f, 5.05f);
        Host.Run(3);
        Assert.Equal(3, Game.orthographicSize);
        Host.HoldKey(KeyCode.RightAlt, false);
        Host.HoldKey(KeyCode.LeftAlt, true);
        Host.Run(4);
        Assert.Equal(6, Game.orthographicSize);
    }

    [Fact]
    public void APinchZoomsInAndASwitchRestoresTheOldCamera()
    {
        Load("2_LOCATION");
        // Two touches each moving 50 px apart zoom the size from 6 to 5, and switching to another
        // camera restores 6.
        Host.Touch(new Touch { position = new Vector2(100, 0), deltaPosition = new Vector2(50, 0) }, new Touch { position = new Vector2(-100, 0), deltaPosition = new Vector2(-50, 0) });
        Host.Step();
        Assert.Equal(5, Game.orthographicSize, 3);
        var other = new GameObject("OtherCamera", typeof(Camera), typeof(_Camera));
        Main.attachedCamera = other.GetComponent<_Camera>();
        Host.Step();
        Assert.Equal(6, Game.orthographicSize);
    }

    /// <summary>
    /// Each row blocks zoom in a different way: global 36, an inventory drag, or an open inventory.
    /// In every case the size stays at 6 after a held RightAlt.
    /// </summary>
    [Theory]
    [InlineData("36")]
    [InlineData("drag")]
    [InlineData("inventory")]
    public void NothingZoomsWhileRefused(string state)
    {
        Application.isEditor = true;
        Load("2_LOCATION");
        Host.MoveMouse(new Vector3(0, 1000));
        if (state == "36") GlobalVariables.SetBooleanValue(36, true);
        if (state == "drag") KickStarter.playerInput.dragState = DragState.Inventory;
        if (state == "inventory") Find<Button>("OpenInventory").onClick.Invoke();
        Host.HoldKey(KeyCode.RightAlt, true);
        Host.Run(1);
        Assert.Equal(6, Game.orthographicSize);
    }
}
