/*
 * Tests the hint button and AntHintsManager. The checks cover which hint sprite appears, the
 * cooldown timer text driven by the HintWillBeAvailableAt preference, when removed hints are
 * written to PlayerPrefs, and where hints are refused. Hints are requested by invoking the Hint
 * button and read from HintContent 0.6 s later. Removals go through RemoveHint and
 * RemoveKuchkaHint messages to the Ant and are checked through PlayerPrefs keys.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using AC;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HintTests : GameTest
{
    SpriteRenderer Content => Find<SpriteRenderer>("HintContent");
    string TimerText => Find<TextMesh>("HintText").text;
    static void PressHint() => Find<Button>("Hint").onClick.Invoke();

    [Fact]
    public void TheHintButtonShowsTheHintAgainInItsCooldownAndTheTimerOnceItIsSolved()
    {
        Load("2_LOCATION");
        PressHint();
        Host.Run(0.6f);
        Assert.Equal("Hint01", Content.sprite.name);
        Assert.True(Logged("ActionListAsset AntThink") || Logged("ActionListAsset AntShrug"));
        // The hint stays up at 4.2 s after the press and is gone by 4.9 s.
        Host.Run(3.6f);
        Assert.True(Content.gameObject.activeSelf);
        Host.Run(0.7f);
        Assert.False(Content.gameObject.activeSelf);

        // Within the cooldown, pressing again shows the same hint.
        PressHint();
        Host.Run(0.6f);
        Assert.Equal("Hint01", Content.sprite.name);
        Host.Run(4.3f);
        // Once hint 1 is removed, the button shows the time background instead, with a timer under
        // one minute in m:ss format.
        Find("Ant").SendMessage("RemoveHint", 1);
        PressHint();
        Assert.Equal("HintTimeBackground", Content.sprite.name);
        Host.Step();
        Assert.Matches(new Regex("^0:5[0-9]$"), TimerText);
        // Moving the stored availability time one second into the past makes the timer read 0:00,
        // and the panel closes within 2.5 s.
        PlayerPrefs.SetString("HintWillBeAvailableAt", DateTime.Now.AddSeconds(-1).ToString());
        Host.Step();
        Assert.Equal("0:00", TimerText);
        Host.Run(2.5f);
        Assert.False(Content.gameObject.activeSelf);
    }

    [Fact]
    public void RemovedHintsAreSavedAfterTheDelayAndTheNextOneShows()
    {
        Load("2_LOCATION");
        IntroVideoPlayerController.IntroWasShowed = true;
        // RemoveHint writes its key only after a delay: it is not set at 4.9 s but is set by 5.1
        // s, together with an autosave.
        Find("Ant").SendMessage("RemoveHint", 1);
        Host.Run(4.9f);
        Assert.Equal(0, PlayerPrefs.GetInt("Hint010"));
        Host.Run(0.2f);
        Assert.Equal(1, PlayerPrefs.GetInt("Hint010"));
        Assert.True(AutoSave.HasSavedGame());

        PressHint();
        Host.Run(0.6f);
        Assert.Equal("Hint02", Content.sprite.name);

        // Clearing the disabled hints and reloading the scene brings Hint01 back.
        AntHintsManager.Instance.ClearDisabledHints();
        Load("2_LOCATION");
        PressHint();
        Host.Run(0.6f);
        Assert.Equal("Hint01", Content.sprite.name);
    }

    [Fact]
    public void KuchkaHintsAreSkippedAtOnceAndWrittenOnPause()
    {
        // Marks 17 keys, each built from a two-digit hint number followed by the index; for
        // example, i = 0 gives Hint010 and i = 16 gives Hint1716.
        for (int i = 0; i < 17; i++) PlayerPrefs.SetInt("Hint" + (i + 1).ToString("D2") + i, 1);
        Load("2_LOCATION");
        IntroVideoPlayerController.IntroWasShowed = true;
        // Removing kuchka hint 1 skips ahead to Hint19 at once, without the delay that RemoveHint
        // has.
        Find("Ant").SendMessage("RemoveKuchkaHint", 1);
        PressHint();
        Host.Run(0.6f);
        Assert.Equal("Hint19", Content.sprite.name);
        foreach (int i in new[] { 2, 3 }) Find("Ant").SendMessage("RemoveKuchkaHint", i);
        // Escape writes the pending kuchka removals. Of the four keys checked, only Hint2019 stays
        // 0.
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Assert.Equal(new[] { 1, 1, 0, 1 }, new[] { "Hint1817", "Hint1918", "Hint2019", "Hint2120" }.Select(k => PlayerPrefs.GetInt(k)));
    }

    [Fact]
    public void TheButtonShowsNothingWhereHintsAreRefused()
    {
        // 1_LOCATION refuses hints entirely.
        Load("1_LOCATION");
        PressHint();
        Host.Run(1);
        Assert.False(Content.gameObject.activeSelf);

        Load("2_LOCATION");
        // Each refusal is tried in turn: HintHotspot switched off, then a cutscene, then an open
        // pause menu. None of them shows a hint.
        Find<Hotspot>("HintHotspot").isOn = false;
        PressHint();
        Find<Hotspot>("HintHotspot").isOn = true;
        KickStarter.stateHandler.gameState = GameState.Cutscene;
        PressHint();
        KickStarter.stateHandler.gameState = GameState.Normal;
        IntroVideoPlayerController.IntroWasShowed = true;
        Host.PressKey(KeyCode.Escape);
        Host.Run(0.1f);
        PressHint();
        Host.Run(1);
        Assert.False(Content.gameObject.activeSelf);
        Assert.True(PausePanel.Instance.PanelEnabled());
    }
}
