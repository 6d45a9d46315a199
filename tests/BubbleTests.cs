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
        ant.SendMessage("ShowThought", 3);
        Host.Step();
        Assert.True(Find("BubbleContent").activeSelf);

        ant.SendMessage("ShowSpeech", 1);

        Assert.False(Find("BubbleContent").activeSelf);
        Assert.True(speech.gameObject.activeSelf);
        Assert.Equal("Speech1", speech.sprite.name);
        Assert.Equal(Vector3.zero, speech.transform.localScale);
        Assert.True(audio.isPlaying && audio.clip.name == "SpeechStart");
        Host.Run(4.2f);
        Assert.True(speech.gameObject.activeSelf);
        Assert.Equal("SpeechStop", audio.clip.name);
        Assert.False(Logged("Speech Showed"));
        Host.Run(0.2f);
        Assert.False(speech.gameObject.activeSelf);
        Assert.True(Logged("Speech Showed"));
    }
}
