/*
 * Stops this object's Sound on every frame in which the player is moving along a path, provided a
 * Sound component was found.
 */
using AC;
using UnityEngine;

public class StopSoundWhileAntWalking : MonoBehaviour
{
    private Sound sound;

    void Awake()
    {
        sound = GetComponent<Sound>();
    }

    void Update()
    {
        if (sound != null && KickStarter.player.IsMovingAlongPath())      
        {
            sound.Stop();
        }
    }
}
