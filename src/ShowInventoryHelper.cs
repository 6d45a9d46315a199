/*
 * Shows, hides and blocks the InventoryUp menu. Update forces the mobile inventory button off
 * during cutscenes or while climbing in two locations, but not while an inventory item is
 * processing. OnInventoryButtonPressed turns the menu on or off, fetching it first if Start has
 * not found it yet.
 */
using AC;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShowInventoryHelper : Singleton<ShowInventoryHelper>
{
    /// <summary>
    /// Reads the menu found by InitInventory, so the menu must exist before this is read.
    /// </summary>
    public bool isInventoryVisible
    {
        get => inventory.IsVisible();
    }

    [SerializeField] private AudioSource audioSource;
    [Range(0.1f, 0.9f)] [SerializeField] private float inventoryFadingTime = 0.4f;
    
    private Menu inventory;
    private bool audioPlayed;

    void Start()
    {
        InitInventory();
    }

    void InitInventory()
    {
        inventory = PlayerMenus.GetMenuWithName("InventoryUp");
    }
    
    private void Update()
    {
        if (InventoryItemHelper.processing) return;
        
        if (KickStarter.stateHandler.gameState == GameState.Cutscene || ShouldBlockInventory())
        {
            Singleton<MobileInputButtons>.Instance.SetInventoryState(false, false);
        }
    }

    public void OnInventoryButtonPressed(bool state)
    {
        if (!inventory) InitInventory();
        
        if (inventory)
        {
            if (state)
            {
                inventory.TurnOn(true);
            }
            else
            {
                inventory.TurnOff(true);
            }
        }
    }

    public void PlayAudio()
    {
        // Plays once for build indices 2 to 8, and again only after SetAudioPlayState(false)
        // clears the flag.
        if (SceneManager.GetActiveScene().buildIndex > 1 && SceneManager.GetActiveScene().buildIndex < 9)
        {
            if (!audioPlayed)
            {
                audioPlayed = true;
                audioSource.Play();
            }
        }
    }

    public void SetAudioPlayState(bool state)
    {
        audioPlayed = state;
    }

    bool ShouldBlockInventory()
    {
        // In 1_LOCATION, blocking also needs local variable 7 to be 0; in 4_LOCATION, climbing
        // alone blocks.
        return (SceneManager.GetActiveScene().name == "1_LOCATION" && PlayerClimbingAnimation.IsClimbing() && KickStarter.localVariables.localVars[7].val == 0) || (SceneManager.GetActiveScene().name == "4_LOCATION" && PlayerClimbingAnimation.IsClimbing());
    }
}
