using UnityEngine;

public class InventoryItemHelper : MonoBehaviour
{
    /// <summary>
    /// True while an inventory item is being processed; the inventory is then left as it is.
    /// </summary>
    public static bool processing;
}
