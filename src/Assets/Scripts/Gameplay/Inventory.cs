/*
 * Holds the player's items and stat levels as static state that every scene object shares. A
 * pickup merges into the slot whose item matches, or appends a new slot, and then raises
 * InventoryUpdate so listeners such as the inventory grid can redraw. Sort reorders that same list
 * in place. The XP setter passes the old and new values to XPDisplay, when one exists, before it
 * stores the value. The overall level is the sum of every stat's level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Inventory
{
    public static Action InventoryUpdate;
    
    public static List<ItemSlot> ItemInventory = new List<ItemSlot>();
    
    /// <summary>
    /// Returns null for any index at or past the end of the list, so a fixed-size slot grid can ask
    /// for more indices than there are items.
    /// </summary>
    public static ItemSlot GetSlot(int index)
    {
        if(index < ItemInventory.Count)
            return ItemInventory[index];
        
        return null;
    }
    
    public static void PickupItem(ItemSlot slot)
    {
        // Slots are matched with == on their item, so one slot is kept per matching item: picking
        // up 3 of an item already held as 5 leaves one slot of 8. A new item stores the passed
        // slot object itself in the list.
        var index = ItemInventory.FindIndex(x => x.item == slot.item);
        if(index != -1)
            ItemInventory[index].amount += slot.amount;
        else
            ItemInventory.Add(slot);
            
        InventoryUpdate?.Invoke();
    }
    
    public static void PickupItems(List<ItemSlot> slots)
    {
        // Applies the same merge rule as PickupItem to each slot, but raises InventoryUpdate once
        // after the whole batch rather than once per slot.
        slots.ForEach(slot =>
        {
            var index = ItemInventory.FindIndex(x => x.item == slot.item);
            if(index != -1)
                ItemInventory[index].amount += slot.amount;
            else
                ItemInventory.Add(slot);
        });
        
        InventoryUpdate?.Invoke();
    }

    public enum InventorySortMode
    {
        Category,
        Amount,
    }
    
    public static void Sort(InventorySortMode sort)
    {
        switch (sort)
        {
            case InventorySortMode.Category:
                // List.Sort is not stable, so slots with equal categories, or equal amounts below,
                // may swap places between sorts.
                ItemInventory.Sort((x, y) => x.item.category.CompareTo(y.item.category));
                break;
            case InventorySortMode.Amount:
                // Ascending order, so the smallest stacks come first.
                ItemInventory.Sort((x, y) => x.amount.CompareTo(y.amount));
                break;
        }
    }
    
    
    
    // Stats
    private static int xp;

    public static Action UpdateStats;

    public static int XP
    {
        get => xp;
        // The display gets the old total, the new total and the difference before xp is
        // overwritten, because all three are read from xp. With no XPDisplay instance the value is
        // only stored.
        set
        {
            var instance = XPDisplay.Instance;
            if (instance != null)
            {
                instance.UpdateText(xp, value);
                instance.Add(value - xp);
            }
            xp = value;
        }
    }
    
    /// <summary>
    /// Recomputed from Stats on each read. All stats at 0 give 0, and levels 3, 2, 0, 0, 1 give 6.
    /// </summary>
    public static int CurrentLevel
    {
        get
        {
            int lvl = 0;
            Stats.ForEach(z => lvl += z.Level);
            return lvl;
        }
    }
    
    public const string STRENGTH = "Strength";
    public const string AGILITY = "Agility";
    public const string CONTROL = "Control";
    public const string ENCHANTMENT = "Enchantment";
    public const string FORTUNE = "Fortune";

    /// <summary>
    /// These names are the keys that GetStat and LevelingMenu.Apply use to find a stat, so changing
    /// a constant changes which entry matches.
    /// </summary>
    public static List<Stat> Stats = new Stat[]
    {
        new Stat
        {
            Name = STRENGTH,
            Level = 0
        },
        new Stat
        {
            Name = AGILITY,
            Level = 0
        },
        new Stat
        {
            Name = CONTROL,
            Level = 0
        },
        new Stat
        {
            Name = ENCHANTMENT,
            Level = 0
        },
        new Stat
        {
            Name = FORTUNE,
            Level = 0
        }
    }.ToList();

    public static int LevelStartCost = 12;
    public static float LevelCostIncrease = 1.08f;

    /// <summary>
    /// Returns null when no stat has exactly that name. The comparison is case-sensitive.
    /// </summary>
    public static Stat GetStat(string name) => Stats.Find(x => x.Name == name);

}


/// <summary>
/// Serializable, so Unity can serialize its name and level fields.
/// </summary>
[Serializable]
public class Stat
{
    public string Name;
    public int Level;
}
