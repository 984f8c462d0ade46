/*
 * Tests the hub's void portal and the menu it opens. Most tests load a save with 40 XP and
 * Strength at level 2. Hub waits through loading, clicks offline play, and then waits for the hub
 * to load. The tests then drive interaction, panel switching, level-up, the XP display and travel
 * with Play.Do, and check the printed UI together with static game state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PortalTests
{
    /// <summary>
    /// 40 XP, Strength at level 2, and the other four stats at their default level.
    /// </summary>
    const string Save = "{\"XP\":40,\"stats\":[{\"Name\":\"Strength\",\"Level\":2},{\"Name\":\"Agility\"},{\"Name\":\"Control\"},{\"Name\":\"Enchantment\"},{\"Name\":\"Fortune\"}]}";

    static Play Hub(string save = Save)
    {
        var play = new Play(offline: true, save: save);
        play.Do("wait 1.5", "click PlayOffline", "wait 1.5");
        return play;
    }

    [Fact]
    public void InteractingAtThePortalWalksIntoTheVoidThenOpensTheMenu()
    {
        var play = Hub();
        var player = Player.Instance;
        // At (3, 3) the player is away from the portal, so interacting there must not send them
        // into the void.
        player.transform.position = new Vector2(3, 3);
        play.Do("press Player/Interact", "wait 0.5");
        Assert.False(player.Movement.inVoid);
        // At (1.3, 0.5) the player is at the portal. After 0.1 s they are in the void but the menu
        // has no Continue button yet. After 0.2 s they stand at (1, 0.5), and by 0.4 s the menu
        // shows Continue.
        player.transform.position = new Vector2(1.3f, 0.5f);
        var shown = play.Do("press Player/Interact", "wait 0.1", "show");
        Assert.True(player.Movement.inVoid);
        Assert.Contains("Visuals: animation Void", shown);
        Assert.DoesNotContain("Continue: button", shown);
        play.Do("wait 0.1");
        Assert.Equal(new Vector2(1, 0.5f), (Vector2)player.transform.position);
        Assert.Contains("Continue: button", play.Do("wait 0.2", "show VoidPortalMenu"));
    }

    [Fact]
    public void PortalMenuShowsOnePanelAtATimeContinuesHealedAndQuitsSaved()
    {
        var play = Hub();
        play.Do("press Player/Interact", "wait 0.3");
        // Each button is paired with the panel it should open, and exactly one of the four panel
        // names may appear in the printout.
        foreach (var (button, panel) in new[] { ("Levels", "Levels"), ("Upgrade", "Upgrades"), ("Quest", "Quests"), ("Travel", "Travel") })
        {
            var shown = play.Do($"click {button}", "wait 0.3", "show VoidPortalMenu");
            Assert.Equal(new[] { panel }, new[] { "Levels", "Upgrades", "Quests", "Travel" }.Where(p => shown.Contains(p + ": panel")));
        }
        // HP is dropped to 20 of 200 so the test can check that Continue restores it to 200/200.
        Player.Instance.Health.hp = 20;
        HealthBarScript.Instance.UpdateHP(20, 200);
        var after = play.Do("click Continue", "wait 1", "show");
        Assert.DoesNotContain("VoidPortalMenu: panel", after);
        Assert.Contains("HP: slider 200/200", after);
        Assert.False(Player.Instance.Movement.inVoid);
        // XP is set to 12 just before quitting; finding 12 in the loaded save shows that Quit
        // wrote the save.
        Inventory.XP = 12;
        play.Do("press Player/Interact", "wait 0.3", "click Quit", "wait 1");
        Assert.True(Engine.QuitRequested);
        Assert.Equal(12, SaveManager.Load<SaveSlot>(null).XP);
    }

    [Fact]
    public void LevellingRaisesPendingLevelsWithinTheXpAndApplySpendsIt()
    {
        var play = Hub();
        int updates = 0;
        // Counts UpdateStats events; Apply is expected to raise exactly one.
        Inventory.UpdateStats += () => updates++;
        var shown = play.Do("press Player/Interact", "wait 0.3", "click Levels", "wait 0.3", "show Levels");
        // Each row reads current level -> pending level; before any click the two are equal.
        Assert.Contains("Text: \"Strength<pos=50%><size=87%>2 -> <color=white>2\"", shown);
        Assert.Contains("Text: \"Fortune<pos=50%><size=87%>0 -> <color=white>0\"", shown);
        Assert.Contains("Level<pos=50%><size=87%>2 -> <color=white>2", shown);
        Assert.Contains("Minus: button (disabled)", shown);
        // Minus starts disabled, so its click changes nothing. The two Plus clicks raise Strength
        // from 2 to 4, and Plus#1 raises Agility from 0 to 1.
        play.Do("click Minus", "click Plus", "click Plus", "click Plus#1");
        shown = play.Do("show Levels");
        Assert.Contains("Strength<pos=50%><size=87%>2 -> <color=#00D1FF>4", shown);
        // The pending raises cost 7 of the 40 XP, so after Apply the display shows 40 - 7 = 33.
        Assert.Contains("40 xp / 7 xp", shown);
        shown = play.Do("click Apply", "wait 1.5", "show");
        Assert.Contains("XPText: \"33 xp\"", shown);
        Assert.Equal((4, 1, 1), (Inventory.GetStat("Strength").Level, Inventory.GetStat("Agility").Level, updates));
        Assert.Contains("Strength<pos=50%><size=87%>4 -> <color=white>4", shown);
    }

    [Fact]
    public void LevelsPastTheXpOrNinetyNineAreRefused()
    {
        // With only 1 XP and Strength already at 98, Agility's Plus clicks are expected to be
        // refused.
        var play = Hub("{\"XP\":1,\"stats\":[{\"Name\":\"Strength\",\"Level\":98},{\"Name\":\"Agility\"}]}");
        play.Do("press Player/Interact", "wait 0.3", "click Levels", "wait 0.3", "click Plus#1", "click Plus#1");
        Assert.Contains("Agility<pos=50%><size=87%>0 -> <color=white>0", play.Do("show Levels"));
        // XP is raised so that only the level cap applies: three Plus clicks stop Strength at 99.
        Inventory.XP = 100000;
        play.Do("click Plus", "click Plus", "click Plus");
        Assert.Contains("Strength<pos=50%><size=87%>98 -> <color=#00D1FF>99", play.Do("show Levels"));
        // XP is dropped back to 1 before Apply, which must then leave both Strength (98) and XP
        // (1) unchanged.
        Inventory.XP = 1;
        play.Do("click Apply");
        Assert.Equal((98, 1), (Inventory.GetStat("Strength").Level, Inventory.XP));
    }

    [Fact]
    public void XpChangesCountTheTextAndShowTheDifferenceForASecond()
    {
        var play = Hub();
        // Going from 40 to 30 XP shows "- 10" while the text counts. By 1.5 s the text reads 30
        // and the difference is gone.
        Inventory.XP = 30;
        Assert.Contains("XPAddText: \"- 10\"", play.Do("wait 0.3", "show XP"));
        var shown = play.Do("wait 1.2", "show XP");
        Assert.Contains("XPText: \"30 xp\"", shown);
        Assert.DoesNotContain("XPAdd", shown);
    }

    [Fact]
    public void TravelRefusesTheSameWorldAndGoesToTheIslandSaved()
    {
        var play = Hub();
        Assert.Contains("\"Current World: Hub\"", play.Do("press Player/Interact", "wait 0.3", "click Travel", "wait 0.3", "show Travel"));
        // Choosing the world the player is already in shows a notice, and the Hub scene stays
        // loaded.
        Assert.Contains("Can't travel to the same world...", play.Do("click ToHub", "wait 0.1", "show CantDoThat"));
        Assert.Contains("scenes: DontDestroyOnLoad, Hub", play.Do("show"));
        // Travel to the island starts a Single session, replaces Hub with Island, saves 40 XP with
        // the new world, and generates entities.
        Assert.Contains("Fusion: started a Single session", play.Do("click ToIsland", "wait 4"));
        Assert.Equal(new[] { "DontDestroyOnLoad", "Island" }, Engine.Scenes);
        Assert.Equal((40, "Island"), (SaveManager.Load<SaveSlot>(null).XP, SaveSlot.CurrentWorld.name));
        Assert.Contains("XPText: \"40 xp\"", play.Do("show XP"));
        Assert.NotEmpty(TileGenerator.Instance.generatedEntities);
    }
}
