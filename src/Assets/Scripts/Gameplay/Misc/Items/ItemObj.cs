/*
 * Defines an item asset with a sprite, description and category, and an ItemSlot that pairs an
 * item with an amount.
 */
using System;
using UnityEngine;

public class ItemObj : ScriptableObject
{
    public Sprite sprite;
    public string description;
    public int category;
}

[Serializable]
public class ItemSlot
{
    public ItemObj item;
    public int amount;

    public ItemSlot(ItemObj item, int amount)
    {
        this.item = item;
        this.amount = amount;
    }
}
