/*
 * Enables the hotspot's first inventory button only while the sleeping ant's sprite frame number
 * is between 202 and 280.
 */
using AC;
using UnityEngine;

public class TakeKuchka2WhileAntSleep : MonoBehaviour
{
    [SerializeField] private SpriteRenderer sleepedAnt;
    private Hotspot hotSpot;

    private void Start()
    {
        hotSpot = GetComponent<Hotspot>();
    }

    private void Update()
    {
        // The sprite name must be FatAnt_ followed by digits, or int.Parse throws; e.g. FatAnt_250
        // gives 250, which enables the button.
        var spriteCount = int.Parse(sleepedAnt.sprite.name.Replace("FatAnt_", string.Empty));
        hotSpot.invButtons[0].isDisabled = spriteCount >= 202 && spriteCount <= 280 ? false : true;
    }
}
