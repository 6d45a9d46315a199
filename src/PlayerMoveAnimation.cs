/*
 * Drives the ant's walking variants and an occasional random stumble while it follows a path.
 * Update starts AntFall once for each stretch of path movement. After 0.8 s running or 2 s
 * walking, AntFall may freeze the player, play a fall trigger and sound and start an ActionList.
 * After 2.5 s it restores the cached speeds, sprite names and running flag. The variant methods
 * copy trigger names into the player's walk, run and idle sprite fields, and a pause event halts
 * the player.
 */
using System.Collections;
using AC;
using UnityEngine;
using UnityEngine.Events;

public class PlayerMoveAnimation : MonoBehaviour
{
    private string walkTriggerName;
    private string runTriggerName;
    private string idleName;
    
    [SerializeField] private Animator antAnimator;
    [SerializeField] private ActionList waitUntilFinishInteraction;
    [SerializeField] AudioSource antFallAS;

    /// <summary>
    /// True once path movement has been seen, so AntFall is scheduled once per movement rather than
    /// every frame.
    /// </summary>
    private bool isMoving;
    /// <summary>
    /// Set for the whole stumble; it blocks a second stumble and keeps Update from stopping the
    /// coroutine that restores the player.
    /// </summary>
    private bool isFalled;

    void Awake()
    {
        // On pause, any walk toward a hotspot is stopped and the player is halted. The scared idle
        // sprite is kept; any other idle becomes AntIdle.
        CustomEventManager.OnPause.AddListener(() =>
        {
            KickStarter.playerInteraction.StopMovingToHotspot();
            KickStarter.player.Halt();
            
            if (KickStarter.player.idleAnimSprite != "AntScared")
            {
                KickStarter.player.idleAnimSprite = "AntIdle";
            }
        });
    }

    /// <summary>
    /// The stumble check is scheduled once when path movement begins. When movement stops, every
    /// pending check is cancelled, unless a stumble is under way, which still restores the player.
    /// </summary>
    private void Update()
    {
        if (KickStarter.player.IsMovingAlongPath())
        {
            if (!isMoving)
            {
                StartCoroutine(AntFall());
                isMoving = true;
            }
            
            return;
        }
        
        isMoving = false;
        if (!isFalled) StopAllCoroutines();
    }

    IEnumerator AntFall()
    {
        // The delay depends on whether the player was running when movement began.
        yield return new WaitForSeconds(KickStarter.player.isRunning ? 0.8f : 2f);

        // All must hold: global 24 true (the jump code sets it after a jump), global 23 false, no
        // stumble under way, still on a path, and Utils.CanDoWithChance(1.5f) passing.
        if (GlobalVariables.GetBooleanValue(24) && !GlobalVariables.GetBooleanValue(23) && !isFalled && KickStarter.player.IsMovingAlongPath() && Utils.CanDoWithChance(1.5f))
        {
            // Excludes movement whose y direction component is exactly plus or minus 1, the
            // climbing walk sprite, an emptied walk sprite (as during a jump) and zero speed
            // scales.
            if (Mathf.Abs(KickStarter.player.GetMoveDirection().y) != 1
                && KickStarter.player.walkAnimSprite != "AntClimbing"
                && KickStarter.player.walkAnimSprite != string.Empty
                && KickStarter.player.walkSpeedScale != 0
                && KickStarter.player.runSpeedScale != 0)
            {
                isFalled = true;
                // Every value changed below is cached first, so it can be restored exactly after
                // the 2.5 s wait.
                var cachedWalkSpeedScale = KickStarter.player.walkSpeedScale;
                var cachedRunSpeedScale = KickStarter.player.runSpeedScale;
                var cachedWalkAnimSprite = KickStarter.player.walkAnimSprite;
                var cachedRunAnimSprite = KickStarter.player.runAnimSprite;
                var isRunning = KickStarter.player.isRunning;

                // The sound child's AudioSource is disabled during the fall and re-enabled
                // afterwards; both steps are skipped if the child has none.
                var cachedAudioSource = KickStarter.player.soundChild.GetComponent<AudioSource>();

                KickStarter.player.walkSpeedScale = 0f;
                KickStarter.player.runSpeedScale = 0;
                KickStarter.player.isRunning = false;
                
                KickStarter.player.walkAnimSprite = string.Empty;
                KickStarter.player.runAnimSprite = string.Empty;

                if (cachedAudioSource) cachedAudioSource.enabled = false;

                GlobalVariables.SetBooleanValue(22, true); // isAntFall
                
                waitUntilFinishInteraction.Interact();
                antAnimator.SetTrigger("AntWalkFall");
                antFallAS.Play();
                
                yield return new WaitForSeconds(2.5f);

                KickStarter.player.walkSpeedScale = cachedWalkSpeedScale;
                KickStarter.player.runSpeedScale = cachedRunSpeedScale;
                KickStarter.player.walkAnimSprite = cachedWalkAnimSprite;
                KickStarter.player.runAnimSprite = cachedRunAnimSprite;
                KickStarter.player.isRunning = isRunning;
                
                if (cachedAudioSource) cachedAudioSource.enabled = true;

                GlobalVariables.SetBooleanValue(22, false); // isAntFall

                isFalled = false;
            }
        }
    }
    
    /// <summary>
    /// Only the run name is set; SetupAntRun applies it to both walk and run, so the same animation
    /// plays at either speed, with idle forced to AntIdle.
    /// </summary>
    void AntRunScared()
    {
        runTriggerName = "AntRunScared";
        SetupAntRun();
    }

    void SetupAntRun()
    {
        KickStarter.player.idleAnimSprite = "AntIdle";
        KickStarter.player.SetSpriteDirection(CharDirection.Left);
        KickStarter.player.walkAnimSprite = runTriggerName;
        KickStarter.player.runAnimSprite = runTriggerName;
    }

    void StopAntRun()
    {
        SetDefaultValues();
    }

    /// <summary>
    /// Each walk variant fills all three names before StartAntWalk, so SetupAntWalk never applies
    /// names left over from an earlier variant.
    /// </summary>
    void AntScaredWalk()
    {
        walkTriggerName = "AntScaredWalk";
        idleName = "AntScared";
        runTriggerName = "AntScaredRun";
        
        StartAntWalk();
    }
    
    void AntWalkLookUp()
    {
        walkTriggerName = "AntWalkLookUp";
        idleName = "AntIdle";
        runTriggerName = "AntRun";
        
        StartAntWalk();
    }
    
    void AntWalkLookAhead()
    {
        walkTriggerName = "AntWalkLookAhead";
        idleName = "AntIdle";
        runTriggerName = "AntRun";
        
        StartAntWalk();
    }
    
    void AntWalkLookDown()
    {
        walkTriggerName = "AntWalkLookDown";
        idleName = "AntIdle";
        runTriggerName = "AntRun";
        
        StartAntWalk();
    }

    void StartAntWalk()
    {
        SetupAntWalk();
    }

    void SetupAntWalk()
    {
        KickStarter.player.runAnimSprite = runTriggerName;
        KickStarter.player.SetSpriteDirection(CharDirection.Left);
        KickStarter.player.walkAnimSprite = walkTriggerName;
        KickStarter.player.idleAnimSprite = idleName;
    }

    void StopAntWalk()
    {
        SetDefaultValues();
    }
    
    /// <summary>
    /// Standard sprite names and left facing; StopAntRun and StopAntWalk both end here.
    /// </summary>
    void SetDefaultValues()
    {
        KickStarter.player.runAnimSprite = "AntRun";
        KickStarter.player.idleAnimSprite = "AntIdle";
        KickStarter.player.walkAnimSprite = "AntWalkC";
        KickStarter.player.SetSpriteDirection(CharDirection.Left);
    }
}
