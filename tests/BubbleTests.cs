/*
 * Exercises the ant's thought and speech bubbles by sending messages to the Ant object in
 * 2_LOCATION and advancing the host clock. Each check reads which bubble object is active, its
 * sprite, alpha or scale, the clip on its sound source, and the debug log. Every test loads the
 * scene itself, because the GameTest constructor restarts the engine and resets
 * lastShownRandomThought before each test. Many timings are checked just before and just after a
 * boundary, so a change to a bubble's duration or fade will move these asserts.
 */
using UnityEngine;
using Xunit;

public class BubbleTests : GameTest
{
    [Fact]
    public void ShowSpeechByMessageShowsTheSpeechForAbout4SecondsAndStopsTheThought()
    {
        Load("2_LOCATION");
        var ant = Find("Ant");
        var speech = Find<SpriteRenderer>("SpeechContent");
        var audio = Find<AudioSource>("SpeechSound");
        // A thought is shown first so the test can check that speech replaces it, and the single
        // step lets the thought's content appear before speech is requested.
        ant.SendMessage("ShowThought", 3);
        Host.Step();
        Assert.True(Find("BubbleContent").activeSelf);

        // No step follows this message, so hiding the thought and starting the speech must both
        // happen within the message itself.
        ant.SendMessage("ShowSpeech", 1);

        Assert.False(Find("BubbleContent").activeSelf);
        Assert.True(speech.gameObject.activeSelf);
        Assert.Equal("Speech1", speech.sprite.name);
        // The speech content starts at zero scale and with only the SpeechStart clip playing.
        Assert.Equal(Vector3.zero, speech.transform.localScale);
        Assert.True(audio.isPlaying && audio.clip.name == "SpeechStart");
        // At 4.2 s the bubble is still visible but the stop clip has replaced the start clip. By
        // 4.4 s it is hidden and the log line has been written, so the closing phase ends between
        // these two points.
        Host.Run(4.2f);
        Assert.True(speech.gameObject.activeSelf);
        Assert.Equal("SpeechStop", audio.clip.name);
        Assert.False(Logged("Speech Showed"));
        Host.Run(0.2f);
        Assert.False(speech.gameObject.activeSelf);
        Assert.True(Logged("Speech Showed"));
    }
}

/// <summary>
/// Covers the timed random thoughts drawn from AntBubble.TargetThoughtsList, and the flags that
/// block them.
/// </summary>
public class ThoughtTests : GameTest
{
    [Fact]
    public void TargetThoughtsShowEvery33SecondsWithoutRepeatingTheLastOne()
    {
        Load("2_LOCATION");
        // Global boolean 31 must be on for timed thoughts; the next test leaves it off to show
        // that nothing appears.
        AC.GlobalVariables.SetBooleanValue(31, true);
        var ant = Find("Ant");
        ant.SendMessage("AddThoughtToTargetList", 2);
        ant.SendMessage("AddThoughtToTargetList", 5);
        var content = Find<SpriteRenderer>("BubbleContent");
        var audio = Find<AudioSource>("BubbleSound");

        // Just past 33 s a thought is active but fully transparent. It becomes audible by about
        // 33.8 s, is opaque by 35 s, and is gone, with BubbleStop playing, by 41 s.
        Host.Run(33.1f);
        string first = content.sprite.name;
        Assert.Contains(first, new[] { "Thought2", "Thought5" });
        Assert.True(content.gameObject.activeSelf);
        Assert.Equal(0, content.color.a);
        Host.Run(0.7f);
        Assert.Equal("BubbleStart", audio.clip.name);
        Host.Run(1.2f);
        Assert.True(content.color.a >= 1);
        Host.Run(6);
        Assert.False(content.gameObject.activeSelf);
        Assert.Equal("BubbleStop", audio.clip.name);
        Assert.True(Logged("Thought Showed"));

        // This reaches 67 s in total, past a second 33 s period. With only two entries, the
        // no-repeat rule leaves one choice, so the sprite must differ from the first.
        Host.Run(26);
        Assert.True(content.gameObject.activeSelf);
        Assert.NotEqual(first, content.sprite.name);
    }

    [Fact]
    public void NoThoughtShowsWithoutGlobal31OrWithAnEmptyList()
    {
        Load("2_LOCATION");
        var content = Find("BubbleContent");
        Find("Ant").SendMessage("AddThoughtToTargetList", 2);
        Host.Run(34);
        Assert.False(content.activeSelf);

        AC.GlobalVariables.SetBooleanValue(31, true);
        Find("Ant").SendMessage("RemoveThoughtFromTargetList", 2);
        Host.Run(33);
        Assert.False(content.activeSelf);
        Assert.Empty(AntBubble.TargetThoughtsList);
    }

    [Fact]
    public void TheTargetListSurvivesARestart()
    {
        Load("2_LOCATION");
        Find("Ant").SendMessage("AddThoughtToTargetList", 4);
        // Adding 4 twice leaves a single copy, and the expected result also fixes insertion order:
        // 4 before 7.
        Find("Ant").SendMessage("AddThoughtToTargetList", 4);
        Find("Ant").SendMessage("AddThoughtToTargetList", 7);

        // The target list must still hold both entries after the engine restarts.
        Scenes.Start(restart: true);

        Assert.Equal(new[] { 4, 7 }, AntBubble.TargetThoughtsList);
    }

    [Fact]
    public void ShowThoughtStopsSpeechAndHint()
    {
        Load("2_LOCATION");
        IntroVideoPlayerController.IntroWasShowed = true;
        var ant = Find("Ant");
        ant.SendMessage("ShowSpeech", 1);
        ant.SendMessage("ShowThought", 3);
        Assert.False(Find("SpeechContent").activeSelf);
        Find<UnityEngine.UI.Button>("Hint").onClick.Invoke();
        Host.Run(1);
        Assert.True(Find("HintContent").activeSelf);

        // A second ShowThought while the hint is up hides the hint and shows Thought3, and
        // afterwards both speech and hints are allowed again.
        ant.SendMessage("ShowThought", 3);

        Assert.False(Find("HintContent").activeSelf);
        Assert.Equal("Thought3", Find<SpriteRenderer>("BubbleContent").sprite.name);
        Assert.True(AntSpeech.canShowSpeech && AntHintsManager.canShowHint);
    }
}
