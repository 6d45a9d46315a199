using System.Collections;
using AC;
using UnityEngine;

/// <summary>
/// Waits in the intro scene until the intro video has played, then marks it shown, gives back the
/// volumes that AutoSave.StartNewGame muted, and goes on to the first location.
/// </summary>
public class IntroVideoPlayerController : MonoBehaviour
{
    [SerializeField] private StreamVideo streamVideo;

    /// <summary>
    /// Kept in PlayerPrefs, so it stays true after a restart once the intro has been shown.
    /// </summary>
    public static bool IntroWasShowed
    {
        get { return PlayerPrefs.GetInt("IntroWasShowed", 0) == 1; }
        set { PlayerPrefs.SetInt("IntroWasShowed", value ? 1 : 0); }
    }

    private IEnumerator Start()
    {
        while (!streamVideo.isPlaying)
        {
            yield return null;
        }

        while (streamVideo.isPlaying)
        {
            yield return null;
        }

        IntroWasShowed = true;

        KickStarter.options.SetVolume(SoundType.Music, PausePanel.MusicVolume);
        KickStarter.options.SetVolume(SoundType.SFX, PausePanel.SFXVolume);

        KickStarter.sceneChanger.ChangeScene(new SceneInfo("1_LOCATION", 3), false, true);
    }
}
