/*
 * Adds a picked-up slot to the inventory, then hands the same slot to the pickup manager. Init
 * runs once, guarded by a static flag, and loads an ItemScript resource named Item into a static
 * field.
 */
using UnityEngine;

public static class ItemManager
{
    static bool initialized = false;

    private static ItemScript def_ItemScript;

    private static GameStarter gs;
    
    public static void SpawnItems(ItemSlot item)
    {
        Init();
        
        // The inventory is updated first, so InventoryUpdate listeners have already run when the
        // pickup manager is called.
        Inventory.PickupItem(item);

        ItemPickupManager.Instance.Pickup(item);
    }
    
    private static void Init()
    {
        if (initialized) return;
        initialized = true;
        
        def_ItemScript = Resources.Load<ItemScript>("Item");

    }
}
