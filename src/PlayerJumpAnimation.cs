/*
 * Plays the ant's jump on request and steers the player toward clicked points. AntJump sets the
 * walk speed scale and starts Jump. Jump raises global boolean 14, lowers 24, fires an Animator
 * trigger chosen by GetTriggerName and clears the player's sprite names. It then waits the chosen
 * duration, flips both flags back and restores the defaults. Update records a world-space target
 * from a click or the interaction button and drops any hotspot target. MoveToSavedPosition walks
 * to that target, or to a hotspot's marker, and uses the hotspot once the path ends.
 */
using System.Collections;
using System.Collections.Generic;
using AC;
using UnityEngine;

public class PlayerJumpAnimation : MonoBehaviour
{
    /// <summary>
    /// Static countdown shared by every instance. Each jump decrements it, so the eighth jump from
    /// a fresh count plays the falling variant and resets it to 8.
    /// </summary>
    private static int jumpWithFallAfter = 8;
    [SerializeField] private Animator antAnimator;

    [Header("Animations Audio")] 
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private List<AudioClip> audioClips;
    
    /// <summary>
    /// Read once in Awake; SetDefaultValues puts it back after each jump.
    /// </summary>
    private float cachedWalkSpeed;
    /// <summary>
    /// Seconds Jump waits before restoring state; GetTriggerName sets it to match the chosen clip.
    /// </summary>
    private float animationDuration;
    private Vector3 targetPosition = Vector3.zero;
    private Coroutine hotspotCoroutine;
    /// <summary>
    /// Static, so other code can set the hotspot that MoveToSavedPosition walks to and uses; every
    /// new click or interaction press clears it.
    /// </summary>
    public static Hotspot targetHotspot;

    void Awake()
    {
        cachedWalkSpeed = KickStarter.player.walkSpeedScale;
        GlobalVariables.SetBooleanValue(14, false); // isJumping
    }

    void AntJump(int speed)
    {
        print("Jump");
        
        // Cancels a jump still waiting, so the earlier jump's restore step cannot cut the new one
        // short; this also stops any pending hotspot coroutine on this component.
        StopAllCoroutines();
        
        KickStarter.player.walkSpeedScale = cachedWalkSpeed;
        KickStarter.player.walkSpeedScale = speed;
        
        StartCoroutine(Jump());
    }

    IEnumerator Jump()
    {
        GlobalVariables.SetBooleanValue(14, true);
        GlobalVariables.SetBooleanValue(24, false);
        
        // GetTriggerName must run before Play, because it also assigns audioSource.clip and
        // animationDuration.
        antAnimator.SetTrigger(GetTriggerName());
         
        audioSource.Play();
        
        KickStarter.player.idleAnimSprite = string.Empty;
        KickStarter.player.walkAnimSprite = string.Empty;
        KickStarter.player.runAnimSprite = string.Empty;
        
        yield return new WaitForSeconds(animationDuration);
        
        GlobalVariables.SetBooleanValue(14, false); // isJumping
        GlobalVariables.SetBooleanValue(24, true); // exit from climbing animation
        
        SetDefaultValues();
    }

    string GetTriggerName()
    {
        // Pre-decrement: with the counter at 1 it becomes 0 and takes the fall branch (3.35 s,
        // second clip), then resets to 8. Otherwise the normal jump uses the first clip for 1.85
        // s, so audioClips needs at least two entries.
        if (--jumpWithFallAfter <= 0)
        {
            jumpWithFallAfter = 8;
            animationDuration = 3.35f;
            audioSource.clip = audioClips[1];

            return "AntJumpFall_DL";
        }

        audioSource.clip = audioClips[0];
        animationDuration = 1.85f;
        return "AntJump_DL";
    }

    void SetDefaultValues()
    {
        KickStarter.player.walkSpeedScale = cachedWalkSpeed;
        KickStarter.player.runAnimSprite = "AntRun";
        KickStarter.player.idleAnimSprite = "AntIdle";
        KickStarter.player.walkAnimSprite = "AntWalkC";
        
        // Facing is reset to left after every jump.
        KickStarter.player.SetSpriteDirection(CharDirection.Left);
    }

    private void Update()
    {
        if (KickStarter.settingsManager.inputMethod == InputMethod.MouseAndKeyboard ||
            KickStarter.settingsManager.inputMethod == InputMethod.TouchScreen)
        {
            if (Input.GetMouseButtonDown(0))
            {
                StopHotspotCoroutine();
                
                targetHotspot = null;
                targetPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                return;
            }
        }
        
        if (KickStarter.settingsManager.inputMethod == InputMethod.KeyboardOrController)
        {
            if ( Input.GetButtonDown( "InteractionA" ) )
            {
                print(KickStarter.playerInput.GetMousePosition());
                StopHotspotCoroutine();
                targetHotspot = null;
                targetPosition = Camera.main.ScreenToWorldPoint(KickStarter.playerInput.GetMousePosition());
            }
        }
    }

    void MoveToSavedPosition()
    {
        // Returns without moving when the sprite's x scale is negative and the player is right of
        // the target, or positive and left of it; e.g. scale -1, player x 5, target x 2 stays put.
        if (Mathf.Sign(KickStarter.player.spriteChild.localScale.x) == -1f && KickStarter.player.transform.position.x > targetPosition.x)
        {
            return;
        }
        
        if (Mathf.Sign(KickStarter.player.spriteChild.localScale.x) == 1f && KickStarter.player.transform.position.x < targetPosition.x)
        {
            return;
        }
        
        // A hotspot with a walk-to marker takes priority over the clicked point.
        KickStarter.player.MoveToPoint(targetHotspot != null && targetHotspot.walkToMarker != null ? targetHotspot.walkToMarker.transform.position : targetPosition);
        
        if (targetHotspot != null)
        {
            hotspotCoroutine = StartCoroutine(InteractHotspotCoroutine());
        }
    }

    IEnumerator InteractHotspotCoroutine()
    {
        // Polls once per frame until the path ends, then runs the hotspot's use interaction with
        // -1.
        while (KickStarter.player.IsMovingAlongPath())
        {
            yield return null;
        }
        
        targetHotspot.RunUseInteraction( -1 );
    }

    void StopHotspotCoroutine()
    {
        if (hotspotCoroutine != null)
        {
            StopCoroutine(hotspotCoroutine);
        }
    }
}
