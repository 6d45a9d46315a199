public class InventoryItemHelper
{
    /// <summary>
    /// True while an inventory item is being processed; the inventory is then left as it is.
    /// </summary>
    public static bool processing;
}
