/*
 * Checks the inventory: the screen built from a saved inventory, item info on hover, merging and
 * sorting of pickups, pickup by touching a world item, an item's jump and collider, and the pickup
 * notice. Most tests start offline from a save and drive the game with host commands, while the
 * merge test calls Inventory's static methods directly.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ItemTests
{
    const string Save = "{\"inventory\":[{\"itemName\":\"Stone\",\"amount\":3},{\"itemName\":\"Wood\",\"amount\":2}]}";
    static ItemObj Item(string name) => Resources.Load<ItemObj>("Items/" + name);
    /// <summary>
    /// Counts the literal occurrences of part in text.
    /// </summary>
    static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

    [Fact]
    public void InventoryScreenTogglesShowsSortedSlotsAndItemInfo()
    {
        var play = new Play(offline: true, save: Save);
        var shown = play.Do("wait 1.5", "click PlayOffline", "wait 1", "press UI/Inventory", "wait 0.3", "show Inventory");
        // Wood is listed before Stone. With 68 empty slots and 2 filled ones, the screen has 70
        // slots.
        Assert.Contains("Icon: image Wood\nAmount: \"2\"\nIcon: image Stone\nAmount: \"3\"\nIcon: image Empty\nIcon: image Empty", shown);
        Assert.Equal((68, 2), (Count(shown, "image Empty"), Count(shown, "Amount")));
        // Hovering ItemSlot #0 shows Wood's title and description, and StopHover clears them.
        Assert.Contains("Title: \"Wood\"\nDescription: \"A piece of wood.\"", play.Do("send ItemSlot(Clone)#0 Hover", "wait 0.3", "show Info"));
        Assert.DoesNotContain("Title", play.Do("send ItemSlot(Clone)#0 StopHover", "wait 0.3", "show Info"));
        Assert.DoesNotContain("Title", play.Do("send ItemSlot(Clone)#1 Hover", "send ItemSlot(Clone)#5 Hover", "wait 0.3", "show Info"));
        Assert.DoesNotContain("Inventory: panel", play.Do("press UI/Inventory", "wait 0.3", "show Inventory"));
    }

    [Fact]
    public void PickupsMergeIntoHeldItemsNewOnesTakeTheNextSlotAndSortOrders()
    {
        new Play();
        ItemObj wood = new ItemObj { category = 0 }, stone = new ItemObj { category = 1 };
        Inventory.PickupItem(new ItemSlot(stone, 5));
        Inventory.PickupItem(new ItemSlot(wood, 1));
        // Matching items merge: stone becomes 5 + 2 = 7 and wood becomes 1 + 9 = 10. Each new item
        // takes the next free slot.
        Inventory.PickupItems(new[] { new ItemSlot(stone, 2), new ItemSlot(wood, 9) }.ToList());
        Assert.Equal((stone, 7, wood, 10), (Inventory.GetSlot(0).item, Inventory.GetSlot(0).amount, Inventory.GetSlot(1).item, Inventory.GetSlot(1).amount));
        // Category order puts wood (category 0) before stone (category 1). Amount order then puts
        // 7 before 10.
        Inventory.Sort(Inventory.InventorySortMode.Category);
        Assert.Equal(wood, Inventory.GetSlot(0).item);
        Inventory.Sort(Inventory.InventorySortMode.Amount);
        Assert.Equal((7, 10), (Inventory.GetSlot(0).amount, Inventory.GetSlot(1).amount));
        Assert.Null(Inventory.GetSlot(2));
    }

    [Fact]
    public void PickupTouchedByTheLocalPlayerGoesToTheInventoryOnceShrinksAndIsDespawned()
    {
        var play = new Play(offline: true, save: "{\"world\":\"Island\"}");
        play.Do("wait 1.5", "click PlayOffline", "wait 3");
        var stone = Object.FindObjectsOfType<ItemScript>().First(s => s.name == "Stone(Clone)");
        // The copy named Other is not the local player, so its touch must add nothing.
        Object.Instantiate(Player.Instance, Vector3.zero, Quaternion.identity).name = "Other";
        Assert.True(Player.Initialized);
        play.Do("send Stone(Clone) OnTriggerEnter2D Other");
        Assert.Empty(Inventory.ItemInventory);
        // Two touches by the local player add only one Stone. The stone is still shrinking at 0.1
        // s and destroyed by 0.3 s.
        play.Do("send Stone(Clone) OnTriggerEnter2D Player(Clone)", "send Stone(Clone) OnTriggerEnter2D Player(Clone)", "wait 0.1");
        Assert.Equal(("Stone", 1), (Inventory.ItemInventory[0].item.name, Inventory.ItemInventory[0].amount));
        Assert.InRange(stone.transform.localScale.x, 0.01f, 0.99f);
        play.Do("wait 0.2");
        Assert.True(stone == null);
    }

    [Fact]
    public void UpdatedItemShowsItsSpriteAndLandsWithItsColliderOn()
    {
        var play = new Play(offline: true);
        play.Do("wait 1.5", "click PlayOffline", "wait 1");
        // Spawning through the runner gives the item its runner and calls Spawned.
        var item = GameStarter.Instance.runner.Spawn(Resources.Load<ItemScript>("Item"), Vector2.zero, Quaternion.identity);
        item.UpdateItem(new ItemSlot(Item("Wood"), 2));
        Assert.Contains("Sprite: sprite Wood at (0, 0)", play.Do("show Item(Clone)"));
        // At 0.2 s the item is above 0.3 with its collider off. At 0.6 s it is below 0 with its
        // collider on again.
        item.JumpInTheAir();
        play.Do("wait 0.2");
        Assert.True(item.transform.position.y > 0.3f && !item.GetComponent<Collider2D>().enabled);
        play.Do("wait 0.4");
        Assert.True(item.transform.position.y < 0 && item.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void SpawnedItemsGoToTheInventoryWithANoticeThatFadesAway()
    {
        var play = new Play(offline: true);
        play.Do("wait 1.5", "click PlayOffline", "wait 1");
        // The three stones go straight into the inventory as a single stack. The notice shows at
        // 0.3 s, its text is gone at 1.7 s, and its slot object is gone by 2.3 s.
        ItemManager.SpawnItems(new ItemSlot(Item("Stone"), 3));
        Assert.Equal(3, Inventory.ItemInventory.Single().amount);
        Assert.Contains("Icon: image Stone\nText: \"3 <size=90%>Stone\"", play.Do("wait 0.3", "show Pickups"));
        Assert.DoesNotContain("Text", play.Do("wait 1.4", "show Pickups"));
        play.Do("wait 0.6");
        Assert.Null(Play.Find<ItemPickupSlot>());
    }
}
