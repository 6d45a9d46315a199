/*
 * Plays an AudioSource once each time a SpriteRenderer shows the sprite named frameName. The
 * source's volume is kept in PlayerPrefs under keys built from frameName. It is stored whenever AC
 * finishes saving or the effects volume changes, and Start restores it when a stored value exists.
 */
using System.Collections;
using UnityEngine;

public class PlayCharacterSound : MonoBehaviour
{
    [SerializeField] SpriteRenderer character;
    [SerializeField] AudioSource characterSound;
    [SerializeField] string frameName;
    float cachedVolume;

    void OnEnable()
    {
        AC.EventManager.OnFinishSaving += OnGameSaved;
    }

    void OnDisable()
    {
        AC.EventManager.OnFinishSaving -= OnGameSaved;
    }

    private void Awake()
    {
        // The starting volume becomes a factor on the effects volume; a zero start counts as 1, so
        // enabling the sound never leaves it silent.
        cachedVolume = characterSound.volume == 0 ? 1 : characterSound.volume;
    }

    private IEnumerator Start()
    {
        // The Saved flag tells a stored 0 (muted) apart from no stored value.
        if (PlayerPrefs.GetInt("CharacterSound" + frameName + "Saved") == 1)
        {
            characterSound.volume = PlayerPrefs.GetFloat("CharacterSound" + frameName);
        }

        while (true)
        {
            // Waits for the frame; the sound then plays once until the sprite leaves it.
            while (character.sprite == null || !character.enabled || character.sprite.name != frameName)
            {
                yield return null;
            }

            characterSound.Play();
            while (character.sprite != null && character.enabled && character.sprite.name == frameName)
            {
                yield return null;
            }
        }
    }

    void ChangeVolumeState()
    {
        // Toggles mute: from zero it takes effects volume times the factor, e.g. 0.9 × 0.5 = 0.45;
        // from any other value it becomes zero.
        characterSound.volume = characterSound.volume == 0 ? PausePanel.SFXVolume * cachedVolume : 0;
    }

    void EnableVolume()
    {
        characterSound.volume = PausePanel.SFXVolume * cachedVolume;
    }

    void DisableVolume()
    {
        characterSound.volume = 0;
    }

    public void OnSFXVolumeChanged()
    {
        // A muted sound stays muted; otherwise it takes the effects volume times the cached
        // factor, as when it is enabled.
        characterSound.volume = characterSound.volume == 0 ? 0 : PausePanel.SFXVolume * cachedVolume;
        OnGameSaved();
    }

    public void OnGameSaved()
    {
        PlayerPrefs.SetFloat("CharacterSound" + frameName, characterSound.volume);
        PlayerPrefs.SetInt("CharacterSound" + frameName + "Saved", 1);
    }
}
