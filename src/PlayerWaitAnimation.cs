/*
 * Plays random idle fidget animations after the ant has shown an idle sprite for waitTime seconds.
 * Triggers are grouped by idle facing, which is read from the sprite name. Each pick is removed
 * from a working copy of its group, and only the emptied group is refilled, so no trigger repeats
 * before the rest of its group has played. An audio clip whose name equals the trigger plays with
 * it. A click, a cutscene or a local variable in 1_LOCATION cancels the fidget and restores the
 * idle sprite name through SetMainController.
 */
using System.Collections;
using System.Collections.Generic;
using AC;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerWaitAnimation : MonoBehaviour
{
    [SerializeField] private float waitTime = 5.0f;
    [Header("Ant Components")]
    [SerializeField] private SpriteRenderer antSprite;
    [SerializeField] private Animator antAnimator;
    [SerializeField] private RuntimeAnimatorController waitAnimatorController;
    
    [Header("Animations Audio")] 
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private List<AudioClip> audioClips;

    [Header("Trigger Names")] 
    [SerializeField] private List<string> triggersNamesIdleD = new List<string>();
    [SerializeField] private List<string> triggersNamesIdleDL = new List<string>();
    [SerializeField] private List<string> triggersNamesIdleU = new List<string>();
    [SerializeField] private List<string> triggersNamesIdleUL = new List<string>();
    
    private string cachedAntIdle = "AntIdle";
    [Header("Private variables")]
    private float timeFromLastAction;
    private Coroutine coroutine;
    /// <summary>
    /// Working copies keyed by IdleTypes names; removing from these leaves the serialized lists
    /// untouched.
    /// </summary>
    private Dictionary<string, List<string>> availableAnimatorTriggers = new Dictionary<string, List<string>>();
    /// <summary>
    /// Keyed by clip name, which must equal a trigger name for the clip to be heard; duplicate clip
    /// names make Add throw in Awake.
    /// </summary>
    private Dictionary<string, AudioClip> availableAudioClips = new Dictionary<string, AudioClip>();

    void Awake()
    {
        InitAvailableTriggers(IdleTypes.All);
        
        foreach (var audioClip in audioClips)
        {
            availableAudioClips.Add(audioClip.name, audioClip);
        }
    }

    void InitAvailableTriggers(IdleTypes type)
    {
        switch (type)
        {
            case IdleTypes.All:
                // Cleared first, so All can run again without Add throwing on existing keys.
                availableAnimatorTriggers.Clear();
                
                availableAnimatorTriggers.Add(IdleTypes.IdleD.ToString(), new List<string>(triggersNamesIdleD));
                availableAnimatorTriggers.Add(IdleTypes.IdleDL.ToString(), new List<string>(triggersNamesIdleDL));
                availableAnimatorTriggers.Add(IdleTypes.IdleU.ToString(), new List<string>(triggersNamesIdleU));
                availableAnimatorTriggers.Add(IdleTypes.IdleUL.ToString(), new List<string>(triggersNamesIdleUL));
            break;
            case IdleTypes.IdleD:
                availableAnimatorTriggers[IdleTypes.IdleD.ToString()] = new List<string>(triggersNamesIdleD);
                break;
            case IdleTypes.IdleDL:
                availableAnimatorTriggers[IdleTypes.IdleDL.ToString()] = new List<string>(triggersNamesIdleDL);
                break;
            case IdleTypes.IdleU:
                availableAnimatorTriggers[IdleTypes.IdleU.ToString()] = new List<string>(triggersNamesIdleU);
                break;
            case IdleTypes.IdleUL:
                availableAnimatorTriggers[IdleTypes.IdleUL.ToString()] = new List<string>(triggersNamesIdleUL);
                break;
        }
    }
    
    void Update()
    {
        // && binds before ||, so local variable 10 is checked only in scene 1_LOCATION.
        if (Input.GetMouseButtonDown(0) || KickStarter.stateHandler.gameState == GameState.Cutscene
            || SceneManager.GetActiveScene().name == "1_LOCATION" && KickStarter.localVariables.localVars[10].val == 1)
        {
            StopAllCoroutines();
            audioSource.Stop();
            
            SetMainController();
        }
        else if (antSprite.sprite.name.Contains("AntIdle"))
        {
            // The timer advances only while the sprite name contains AntIdle; otherwise it keeps
            // its value.
            if ((timeFromLastAction += Time.deltaTime) > waitTime)
            {
                timeFromLastAction = 0;
                
                StopAllCoroutines();
                coroutine = StartCoroutine(TryToShowAnimation());
            }
        }
    }

    private IEnumerator TryToShowAnimation()
    {
        var currentIdleType = GetCurrentIdleType();
        // Throws for a type with no key; Awake adds all four.
        var animatorTriggers = availableAnimatorTriggers[currentIdleType.ToString()];
        
        if (animatorTriggers.Count > 0)
        {
            // The negative value keeps Update from starting another attempt while this one runs,
            // until SetMainController zeros it. With waitTime 5, that is 15 s of idle sprite.
            timeFromLastAction = -10;
            
            var animationNumber = Random.Range(0, animatorTriggers.Count);

            if (availableAudioClips.ContainsKey(animatorTriggers[animationNumber]))
            {
                audioSource.clip = availableAudioClips[animatorTriggers[animationNumber]];
                audioSource.Play();
            }

            // The audio starts 0.1 s before the trigger.
            yield return new WaitForSeconds(0.1f);

            cachedAntIdle = KickStarter.player.idleAnimSprite;
            // The idle name is cached and emptied for the fidget; SetMainController restores it
            // only while coroutine is set.
            KickStarter.player.idleAnimSprite = string.Empty;

            antAnimator.SetTrigger(animatorTriggers[animationNumber]);

            // Gives the Animator time to leave its Empty state; the loop then waits for layer 0 to
            // return to Empty.
            yield return new WaitForSeconds(0.4f);

            while (!antAnimator.GetCurrentAnimatorStateInfo(0).IsName("Empty"))
            {
                yield return null;
            }
            
            SetMainController();

            // When this removal empties the group, only that group is refilled from its serialized
            // list.
            animatorTriggers.RemoveAt(animationNumber);

            if (animatorTriggers.Count <= 0)
            {
                InitAvailableTriggers(currentIdleType);
            }
        }
    }

    void SetMainController()
    {
        timeFromLastAction = 0;

        // coroutine is set only after a fidget attempt starts, so a click with no fidget leaves
        // the idle sprite alone; cachedAntIdle starts as AntIdle.
        if (coroutine != null)
        {
            KickStarter.player.idleAnimSprite = cachedAntIdle;
        }

        coroutine = null;
    }

    IdleTypes GetCurrentIdleType()
    {
        // Checked in order; a name matching none of the three falls through to IdleUL.
        if (antSprite.sprite.name.Contains("Idle_D_")) return IdleTypes.IdleD;
        if (antSprite.sprite.name.Contains("Idle_DL_")) return IdleTypes.IdleDL;
        if (antSprite.sprite.name.Contains("Idle_U_")) return IdleTypes.IdleU;
        return IdleTypes.IdleUL;
    }
}
