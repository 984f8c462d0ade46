/*
 * Builds a fixed grid of 70 slot widgets and keeps it in step with the static inventory list. At
 * start each widget is bound to an index, filled from Inventory.GetSlot and given hover callbacks
 * that drive the info panel. The script then subscribes to InventoryUpdate and to the inventory
 * input action, and unsubscribes from both on destroy. Every refresh first sorts the shared list
 * by category, so widget i shows the i-th item in that order and widgets past the end get null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class InventoryScript : MonoBehaviour
{
    [Header("Defaults")]
    [SerializeField] public GameObject itemSlot;
    
    [Header("References")]
    [SerializeField] public Transform slotParent;
    [SerializeField] public CanvasGroup group;

    [SerializeField] public InfoPanelScript info;

    const int MAX_SLOTS = 70;
    private bool open;
    private InputMaster input;

    private List<ItemSlotScript> slots = new List<ItemSlotScript>();
    
    void Start()
    {
        input = InputManager.Input;
        input.UI.Inventory.started += Toggle;
        
        for (int i = 0; i < MAX_SLOTS; i++)
        {
            GameObject g = Instantiate(itemSlot, slotParent);
            var acc = g.GetComponent<ItemSlotScript>();
            acc.UpdateSlot(Inventory.GetSlot(i));
            // A per-iteration copy, so each hover lambda captures its own index instead of the
            // single loop variable.
            int index = i;
            acc.hover = () => OnHover(index);
            acc.stophover = () => info.Show(false);
            slots.Add(acc);
        }
        
        // Subscribed only after the widgets exist, because UpdateInventory walks the slots list.
        Inventory.InventoryUpdate += UpdateInventory;
    }

    private void OnDestroy()
    {
        Inventory.InventoryUpdate -= UpdateInventory;
        input.UI.Inventory.started -= Toggle;
    }

    private void Toggle(UnityEngine.InputSystem.InputAction.CallbackContext a)
    {
        // Refreshes only when opening. While closed, the grid is still refreshed by
        // InventoryUpdate events.
        open = !open;
        group.Group(open);
        if (open)
            UpdateInventory();
    }

    private void UpdateInventory()
    {
        // Sorting here reorders Inventory.ItemInventory itself, so every other reader of that list
        // sees the category order too.
        Inventory.Sort(Inventory.InventorySortMode.Category);
        
        for (int i = 0; i < slots.Count ; i++)
        {
            slots[i].UpdateSlot(Inventory.GetSlot(i));
        }
    }

    void OnHover(int i)
    {
        // Reads the slot when the hover happens, so after a re-sort the panel shows whatever item
        // now sits at that position. An empty position hides the panel.
        var slot = Inventory.GetSlot(i);
        if (slot == null)
        {
            info.Show(false);
            
            return;
        }
        
        info.UpdateItem(slot.item);
        info.Show(true);
    }
}
