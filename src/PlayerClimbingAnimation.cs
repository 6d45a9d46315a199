/*
 * Switches the AC player between climbing and normal walking by swapping speed scales, animation
 * names and the walk sound. Global boolean 24 is set false while climbing and true otherwise. Each
 * change first stops running coroutines, then starts a short coroutine that applies the new
 * values. IsClimbing lets other code, such as PausePanel, test the state by the walk animation
 * name.
 */
using System.Collections;
using UnityEngine;

public class PlayerClimbingAnimation : MonoBehaviour
{
    [SerializeField] AudioClip antClimbSound;

    /// <summary>
    /// Player values read in Awake and put back when climbing stops.
    /// </summary>
    float cachedWalkSpeed, cachedRunSpeed;
    AudioClip cachedWalkSound;
    [SerializeField] float antClimbFastSpeed = 0.5f;
    
    private void Awake()
    {
        cachedWalkSpeed = AC.KickStarter.player.walkSpeedScale;
        cachedRunSpeed = AC.KickStarter.player.runSpeedScale;
        cachedWalkSound = AC.KickStarter.player.walkSound;
    }

    void AntClimbUp(int speed)
    {
        AntStartClimb(speed);
    }

    void AntClimbDown(int speed)
    {
        AntStartClimb(speed);
    }

    void AntStartClimb(int speed)
    {
        StopAllCoroutines();
        AC.KickStarter.player.walkSpeedScale = cachedWalkSpeed;
        AC.KickStarter.player.walkSpeedScale = cachedRunSpeed;
        AC.KickStarter.player.walkSpeedScale = speed;
        // Running is faster than walking by antClimbFastSpeed, e.g. speed 1 gives a run scale of
        // 1.5.
        AC.KickStarter.player.runSpeedScale = speed + antClimbFastSpeed;
        StartCoroutine(Climb());
    }

    IEnumerator Climb()
    {
        // Starts from the defaults, then overrides direction, animations and sound for climbing.
        SetDefaultValues();
        AC.KickStarter.player.SetSpriteDirection(AC.CharDirection.Left, true);
        AC.KickStarter.player.runAnimSprite = "AntClimbing";
        AC.KickStarter.player.walkAnimSprite = "AntClimbing";
        AC.KickStarter.player.idleAnimSprite = "AntClimbingIdle";
        AC.GlobalVariables.SetBooleanValue(24, false, true);
        // Without a climb clip, the walk sound restored by SetDefaultValues stays in use.
        if (antClimbSound)
        {
            AC.KickStarter.player.walkSound = antClimbSound;
        }
        yield return null;
    }

    void AntStopClimb()
    {
        StopAllCoroutines();
        StartCoroutine(StopClimb());
    }

    IEnumerator StopClimb()
    {
        AC.KickStarter.player.walkSpeedScale = cachedWalkSpeed;
        AC.KickStarter.player.runSpeedScale = cachedRunSpeed;
        SetDefaultValues();
        yield return null;
    }

    void SetDefaultValues()
    {
        AC.KickStarter.player.runAnimSprite = "AntRun";
        AC.KickStarter.player.idleAnimSprite = "AntIdle";
        AC.KickStarter.player.walkAnimSprite = "AntWalkC";
        AC.KickStarter.player.walkSound = cachedWalkSound;
        AC.KickStarter.player.SetSpriteDirection(AC.CharDirection.Left, false);
        AC.GlobalVariables.SetBooleanValue(24, true, true);
    }

    public static bool IsClimbing()
    {
        // Climbing is detected only by the walk animation name that Climb sets.
        return AC.KickStarter.player.walkAnimSprite == "AntClimbing";
    }
}
