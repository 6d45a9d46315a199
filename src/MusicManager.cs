/*
 * Plays a rotating list of Sound tracks across location scenes. On each scene change it stops all
 * music for certain scene names, and also for "2_LOCATION" when any of variables 6, 18 or 19 is
 * set. Otherwise it starts the rotation coroutine if nothing is playing. The rotation fades a
 * track in, lets it run for two clip lengths, fades it out, and moves to the next. The current
 * index is saved in PlayerPrefs on disable and read back in Awake, so rotation resumes at the same
 * track.
 */
using AC;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicManager : MonoBehaviour
{
    [SerializeField]
    private List<Sound> musicsOnLocations;

    private int currentMusicIndex;
    private int musicPlayedTimes;

    public static MusicManager instance;
    private void Awake()
    {
        instance = this;

        SceneManager.activeSceneChanged += (arg0, arg1) =>
        {
            print(KickStarter.variablesManager.GetVariable(6).val);
            print(KickStarter.variablesManager.GetVariable(18).val);
            print(KickStarter.variablesManager.GetVariable(19).val);
            print(GlobalVariables.GetBooleanValue(6, true));
            print(GlobalVariables.GetBooleanValue(18, true));
            print(GlobalVariables.GetBooleanValue(19, true));

            if (arg1.name == "MainMenu" || arg1.name == "1_LOCATION" || arg1.name == "6_LOCATION" || arg1.name == "Titles")
                StopAll();
            else
            {
                if (arg1.name == "2_LOCATION")
                {
                    // Each variable is checked both through GlobalVariables and by its value 1 in
                    // the variables manager; any hit stops the music and skips starting the
                    // rotation.
                    if (GlobalVariables.GetBooleanValue(6, true) || GlobalVariables.GetBooleanValue(18, true) || GlobalVariables.GetBooleanValue(19, true) || KickStarter.variablesManager.GetVariable(6).val == 1 || KickStarter.variablesManager.GetVariable(18).val == 1 || KickStarter.variablesManager.GetVariable(19).val == 1)
                    {
                        StopAll();
                        return;
                    }
                }

                // Rotation starts only if nothing is playing, so moving between locations keeps
                // the current track going; a silent rotation still running is stopped first, so
                // only one advances the tracks.
                if (!IsPlaying() && arg1.name != "Loader")
                {
                    StopAllCoroutines();
                    StartCoroutine(PlayMusicsCoroutine());
                }
            }

        };

        // PlayerPrefs.GetInt returns 0 when the key is absent, so the first run starts at the
        // first track.
        currentMusicIndex = PlayerPrefs.GetInt("CurrentMusicIndex");
    }

    private IEnumerator PlayMusicsCoroutine()
    {
        while (true)
        {
            // Waits frame by frame while the current entry is empty or destroyed.
            while (musicsOnLocations[currentMusicIndex] == null)
                yield return null;

            Debug.Log("StartPlayMusic");

            musicsOnLocations[currentMusicIndex].FadeIn(3, true);
            // The counter is a field and is not reset when coroutines are stopped, so a rotation
            // restarted mid-track resumes with whatever waits remain.
            while (musicPlayedTimes < 2)
            {
                musicPlayedTimes++;
                yield return new WaitForSeconds(musicsOnLocations[currentMusicIndex].GetClipLength());
            }

            musicPlayedTimes = 0;

            // The 3-second wait below matches this fade, so the next track starts only after this
            // one is silent.
            musicsOnLocations[currentMusicIndex].FadeOut(3);

            yield return new WaitForSeconds(3);

            // Wraps to the start, e.g. with 3 tracks index 2 becomes 0.
            currentMusicIndex = currentMusicIndex + 1 >= musicsOnLocations.Count ? 0 : currentMusicIndex + 1;
        }
    }

    public void StopAll()
    {
        Debug.Log("StopPlayMusic");
        // Stopping the coroutine first keeps the rotation from fading a track back in afterwards.
        StopAllCoroutines();

        foreach (var music in musicsOnLocations)
        {
            if(music != null)
                music.Stop();
        }
    }

    public void FadeOutAll()
    {
        StopAllCoroutines();

        foreach (var music in musicsOnLocations)
        {
            if (music != null)
                music.FadeOut(1f);
        }
    }

    public void FadeInCurrent()
    {
        // Does not restart the rotation coroutine, so the track plays without advancing.
        musicsOnLocations[currentMusicIndex].FadeIn(3, true);
    }

    private bool IsPlaying()
    {
        foreach (var music in musicsOnLocations)
        {
            if (music != null && music.IsPlaying())
                return true;
        }

        return false;
    }

    private void OnDisable()
    {
        PlayerPrefs.SetInt("CurrentMusicIndex", currentMusicIndex);
    }
}
