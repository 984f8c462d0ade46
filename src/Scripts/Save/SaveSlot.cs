/*
 * Holds the serializable save data: inventory, XP, five named stats, last position, and a world
 * name that defaults to Hub.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class SaveSlot
{
    public static WorldObj CurrentWorld;

    public SaveInventorySlot[] inventory = new SaveInventorySlot[0];
    public int XP;
    public Stat[] stats = new[] { Inventory.STRENGTH, Inventory.AGILITY, Inventory.CONTROL, Inventory.ENCHANTMENT, Inventory.FORTUNE }
        .Select(x => new Stat { Name = x }).ToArray();
    public Vector2 lastPos;
    public string world = "Hub";

    /// <summary>
    /// Looks up the asset stored under Worlds/&lt;name&gt;, the key that Scenes.World uses.
    /// </summary>
    public WorldObj GetWorld(string name) => Resources.Load<WorldObj>("Worlds/" + name);
}

[Serializable]
public class SaveInventorySlot
{
    public string itemName;
    public int amount;
}
