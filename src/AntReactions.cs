/*
 * Plays one sound per ant reaction, and each PlayAudio method uses a fixed slot of audioClips,
 * indices 0 to 8. Update decides every frame whether sound is allowed: it is allowed only while
 * the ant's sprite name contains "Idle". Update also stops the audio whenever the player moves
 * along a path. A reaction method can turn sound on when it differs from the last one called. So a
 * new reaction is heard even outside idle, but repeating the same one is silent.
 */
using System.Collections.Generic;
using AC;
using UnityEngine;

public class AntReactions : MonoBehaviour
{
    [SerializeField]
    private AudioSource audioSource;

    [SerializeField]
    private List<AudioClip> audioClips;

    [SerializeField]
    private SpriteRenderer antSpriteRenderer;

    /// <summary>
    /// Recomputed every Update. A PlayAudio method may set it to true until the next Update.
    /// </summary>
    private bool canPlaySound;

    /// <summary>
    /// Name of the last PlayAudio method called, used to tell a repeated reaction from a new one.
    /// </summary>
    private string lastAnimationName;

    private void PlayAudioAntClapping()
    {
        // Example: with a non-idle sprite, Clapping called after Coocoo plays. Clapping called
        // again, after Update has reset the flag and before the sprite is idle, stays silent.
        if(!canPlaySound && lastAnimationName != "PlayAudioAntClapping")
        {
            canPlaySound = true;
        }
        lastAnimationName = "PlayAudioAntClapping";

        // The clip is assigned even when it does not play.
        audioSource.clip = audioClips[0];
        if(canPlaySound) audioSource.Play();
    }

    private void PlayAudioAntCoocoo()
    {
        if (!canPlaySound && lastAnimationName != "PlayAudioAntCoocoo")
        {
            canPlaySound = true;
        }
        lastAnimationName = "PlayAudioAntCoocoo";

        audioSource.clip = audioClips[1];
        if (canPlaySound) audioSource.Play();
    }

    private void PlayAudioAntEyeBrow()
    {
        if (!canPlaySound && lastAnimationName != "PlayAudioAntEyeBrow")
        {
            canPlaySound = true;
        }
        lastAnimationName = "PlayAudioAntEyeBrow";

        audioSource.clip = audioClips[2];
        if (canPlaySound) audioSource.Play();
    }

    private void PlayAudioAntEye()
    {
        if (!canPlaySound && lastAnimationName != "PlayAudioAntEye")
        {
            canPlaySound = true;
        }
        lastAnimationName = "PlayAudioAntEye";

        audioSource.clip = audioClips[3];
        if (canPlaySound) audioSource.Play();
    }

    private void PlayAudioAntFace()
    {
        if (!canPlaySound && lastAnimationName != "PlayAudioAntFace")
        {
            canPlaySound = true;
        }
        lastAnimationName = "PlayAudioAntFace";

        audioSource.clip = audioClips[4];
        if (canPlaySound) audioSource.Play();
    }

    private void PlayAudioAntRolledEyes()
    {
        if (!canPlaySound && lastAnimationName != "PlayAudioAntRolledEyes")
        {
            canPlaySound = true;
        }
        lastAnimationName = "PlayAudioAntRolledEyes";

        audioSource.clip = audioClips[5];
        if (canPlaySound) audioSource.Play();
    }

    private void PlayAudioAntThink()
    {
        if (!canPlaySound && lastAnimationName != "PlayAudioAntThink")
        {
            canPlaySound = true;
        }
        lastAnimationName = "PlayAudioAntThink";

        audioSource.clip = audioClips[6];
        if (canPlaySound) audioSource.Play();
    }

    private void PlayAudioAntFacepalm()
    {
        if (!canPlaySound && lastAnimationName != "PlayAudioAntFacepalm")
        {
            canPlaySound = true;
        }
        lastAnimationName = "PlayAudioAntFacepalm";

        audioSource.clip = audioClips[7];
        if (canPlaySound) audioSource.Play();
    }

    private void PlayAudioAntSuka()
    {
        if (!canPlaySound && lastAnimationName != "PlayAudioAntSuka")
        {
            canPlaySound = true;
        }
        lastAnimationName = "PlayAudioAntSuka";

        audioSource.clip = audioClips[8];
        if (canPlaySound) audioSource.Play();
    }

    private void Update()
    {
        // The match is on the sprite name, so idle frames must keep "Idle" in their names for
        // sound to be allowed.
        canPlaySound = antSpriteRenderer.sprite.name.Contains("Idle");

        // Moving cuts off any reaction sound.
        if (KickStarter.player.IsMovingAlongPath())
        {
            audioSource.Stop();
        }
    }
}
