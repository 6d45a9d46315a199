/*
 * Drives the game in a test host to check two flows. One is starting a new game over a save: it
 * confirms, clears progress, keeps the player's settings, plays the intro with timed subtitles and
 * then enters the first location. The other is the splash screen's storage-permission check. Each
 * test loads a scene, sets static or stubbed state, and acts through UI buttons, key presses, host
 * messages and simulated time. It then asserts on the active scene name, UI objects and recorded
 * logs.
 */
using System.Linq;
using AC;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class NewGameTests : GameTest
{
    static string Scene => SceneManager.GetActiveScene().name;
    static string Subtitle => Find<Text>("SubtitlesText").text;

    [Fact]
    public void NewGameOverASaveConfirmsResetsAndPlaysTheIntroIntoTheFirstLocation()
    {
        // Starting from a location scene, the pause menu's NewGame button must show a confirmation
        // dialog rather than restart at once, as it does from MainMenu below.
        Load("2_LOCATION");
        IntroVideoPlayerController.IntroWasShowed = true;
        // Progress flags and a hint pref are set here so the assertions after confirming can prove
        // each was cleared.
        GlobalVariables.SetBooleanValue(5, true);
        (PausePanel.LanguageIndex, PausePanel.MusicVolume, PausePanel.SFXVolume, AntGameHelper.ShouldShowRateUs) = (3, 0.5f, 0.7f, false);
        PlayerPrefs.SetInt("Hint010", 1);
        Host.PressKey(KeyCode.Escape);
        Host.Run(0.1f);
        Find<Button>("NewGame").onClick.Invoke();
        Assert.True(Find("NewGameDialog").activeSelf);

        Find<Button>("ConfirmNewGame").onClick.Invoke();

        Assert.Equal("IntroVideo", Scene);
        float start = Time.time;
        Assert.False(GlobalVariables.GetBooleanValue(5) || IntroVideoPlayerController.IntroWasShowed || PlayerPrefs.HasKey("Hint010"));
        // Language, volumes and the rate-us flag are expected to survive the reset unchanged.
        Assert.Equal((3, 0.5f, 0.7f, false), (PausePanel.LanguageIndex, PausePanel.MusicVolume, PausePanel.SFXVolume, AntGameHelper.ShouldShowRateUs));
        // While the intro plays, the music and SFX volumes are expected to be forced to zero.
        Assert.Equal(new[] { 0f, 0f }, new[] { SoundType.Music, SoundType.SFX }.Select(t => KickStarter.options.volumes[t]));
        Assert.True(KickStarter.isACOn);

        Host.Run(0.2f);
        var image = Find<RawImage>("IntroVideoPlayer");
        Assert.True(image.enabled && image.texture != null && Find<StreamVideo>("IntroVideoPlayer").isPlaying);
        Assert.Equal("Font3", Find<Text>("SubtitlesText").font.name);
        // The times are seconds after confirming. Select is lazy, so ToList runs the steps in
        // order, and the index gives subtitle numbers 1 to 7.
        var shown = new[] { 5, 13, 16.5f, 20.5f, 24.5f, 27.5f, 34.5f }.Select((time, i) =>
        {
            // Advances to 50 ms past each cue. For the first cue, the host runs until start + 5.05
            // whatever time has already passed. With LanguageIndex 3 the test expects
            // German-prefixed lines.
            Host.Run(start + time + 0.05f - Time.time);
            return Subtitle == "[German] Intro subtitle " + (i + 1);
        }).ToList();
        Assert.All(shown, Assert.True);
        Host.Run(start + 44.55f - Time.time);
        // By 44.55 s the last subtitle is expected to have cleared.
        Assert.Equal("", Subtitle);

        Host.Run(1);
        Assert.Equal("1_LOCATION", Scene);
        // Entering the first location restores the saved 0.5 and 0.7 volumes.
        Assert.Equal(new[] { 0.5f, 0.7f }, new[] { SoundType.Music, SoundType.SFX }.Select(t => KickStarter.options.volumes[t]));
        Scenes.Start(restart: true);
        // The intro-shown flag must be set again after the playthrough, so a restart does not
        // replay it.
        Assert.True(IntroVideoPlayerController.IntroWasShowed);
    }

    [Fact]
    public void NewGameWithoutASaveStartsAtOnce()
    {
        Load("MainMenu");
        Find<Button>("NewGame").onClick.Invoke();
        Assert.Equal("IntroVideo", Scene);
    }
}

public class SplashTests : GameTest
{
    const string Storage = "android.permission.READ_EXTERNAL_STORAGE";
    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Sets the platform, optionally pre-grants storage, loads Splash and steps one frame, so any
    /// immediate scene change has happened before the test asserts.
    /// </summary>
    static void StartSplash(RuntimePlatform platform, bool granted)
    {
        Application.platform = platform;
        if (granted) AndroidPermissionsManager.granted.Add(Storage);
        Load("Splash");
        Host.Step();
    }

    [Theory]
    [InlineData(RuntimePlatform.WindowsPlayer, false)]
    [InlineData(RuntimePlatform.Android, true)]
    public void TheFirstSceneLoadsWhenNoPermissionIsMissing(RuntimePlatform platform, bool granted)
    {
        StartSplash(platform, granted);
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void ADenialShowsTheMessageAndManagePermissionAsksAgain()
    {
        StartSplash(RuntimePlatform.Android, false);
        Assert.False(Find("Content").activeSelf);
        // The denial message stays hidden for about a second before appearing.
        Host.Run(1);
        Assert.True(Find("Content").activeSelf);
        Assert.StartsWith("Oops! Your storage permission is denied.", Find<Text>("Message").text);

        AndroidPermissionsManager.nextAnswer = PermissionAnswer.Deny;
        Find<Button>("ManagePermission").onClick.Invoke();
        Assert.Equal("Splash", Scene);
        AndroidPermissionsManager.nextAnswer = PermissionAnswer.Grant;
        Find<Button>("ManagePermission").onClick.Invoke();
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void AfterDontAskAgainTheAppSettingsOpenAndFocusChecksAgain()
    {
        StartSplash(RuntimePlatform.Android, false);
        AndroidPermissionsManager.nextAnswer = PermissionAnswer.DenyAndDontAskAgain;
        Find<Button>("ManagePermission").onClick.Invoke();
        // A "don't ask again" answer is expected to be remembered in PlayerPrefs.
        Assert.Equal(1, PlayerPrefs.GetInt("NeverAskAgainForPermission"));

        // Once remembered, the button opens the app's system settings page, observed through
        // logged Android Java calls, instead of asking again.
        Find<Button>("ManagePermission").onClick.Invoke();
        Assert.Contains("AndroidJava: com.unity3d.player.UnityPlayer.currentActivity.getPackageName()", Debug.logs);
        Assert.Contains(Debug.logs, l => l.Contains("new android.content.Intent(android.settings.APPLICATION_DETAILS_SETTINGS, android.net.Uri.fromParts(package, com.example.game, null))"));
        Assert.Contains(Debug.logs, l => l.EndsWith(".startActivity(new android.content.Intent(android.settings.APPLICATION_DETAILS_SETTINGS, android.net.Uri.fromParts(package, com.example.game, null)))"));
        // Regaining focus rechecks the permission; it stays on Splash until the permission is
        // granted.
        Host.SendApplicationMessage("OnApplicationFocus", true);
        Assert.Equal("Splash", Scene);

        AndroidPermissionsManager.granted.Add(Storage);
        Host.SendApplicationMessage("OnApplicationFocus", true);
        Assert.Equal("MainMenu", Scene);
    }
}
