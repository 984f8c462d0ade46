/*
 * Tests the main menu and how a world starts. An offline start plays alone in a Single session. A
 * named online start joins a Shared session, and a blocked network returns to the menu. The
 * offline test loads a save and checks that the Save message writes the changed state back.
 */
using System.IO;
using System.Linq;
using Fusion;
using UnityEngine;
using Xunit;

public class WorldTests
{
    /// <summary>
    /// One stack of 3 Stone, 40 XP, Strength at level 2, and the Hub world.
    /// </summary>
    const string Save = "{\"inventory\":[{\"itemName\":\"Stone\",\"amount\":3}],\"XP\":40,\"stats\":[{\"Name\":\"Strength\",\"Level\":2}],\"world\":\"Hub\"}";

    [Fact]
    public void MenuPlaysOfflineOpensPanelsAndRefusesOnlinePlayWithoutNameOrConnection()
    {
        var play = new Play(offline: true);
        // An offline start leaves PLAYER_NAME null, so online play is refused for lack of a name.
        // After the name is set, it is refused for lack of a connection.
        play.Do("wait 1.5", "click PlayOnline", "wait 0.1");
        Assert.Contains("NoticeText: \"Set a name first.\"", play.Do("show CantDoThat"));
        LoadingManager.PLAYER_NAME = "Ann";
        Assert.Contains("You aren't connected to the internet...", play.Do("click PlayOnline", "wait 0.1"));
        // The Worlds panel replaces Main, and Back brings Main back.
        var shown = play.Do("click ShowWorlds", "wait 0.3", "show Menu");
        Assert.Contains("Worlds: panel", shown);
        Assert.DoesNotContain("Main: panel", shown);
        Assert.Contains("Main: panel", play.Do("click Back", "wait 0.3", "show Menu"));
        Assert.Contains("scenes: DontDestroyOnLoad, Hub", play.Do("click PlayOffline", "wait 0.1", "show"));
        Assert.Equal("Hub", SaveSlot.CurrentWorld.name);
    }

    [Fact]
    public void OnlinePlaySpawnsGameManagerThenNamedPlayerAtThePortalInSharedSession()
    {
        var play = new Play(name: "Ann");
        play.Do("wait 1.5", "click PlayOnline", "wait 0.3");
        Assert.Contains("Status: \"Connecting to the server...\"", play.Do("show WorldLoading"));
        var runner = GameStarter.Instance.runner;
        // Online play joins the Shared session named HubTestRoom.
        Assert.Equal((GameMode.Shared, "HubTestRoom"), (runner.GameMode, runner.SessionName));
        Assert.NotNull(GameManager.Instance);
        var player = Play.Find<Player>();
        Assert.Equal("Player (Ann)", player.name);
        Assert.Contains("Name: \"Ann\"", play.Do("wait 1", "show"));
        // The named player is spawned at the hub's primary portal.
        Assert.Equal(Play.Find<HubManager>().primaryPortal.transform.position, player.transform.position);
        Assert.Equal(new[] { "DontDestroyOnLoad", "Hub" }, Engine.Scenes);
        // Disconnecting the only active player removes its Player object within 0.1 s.
        runner.Disconnect(runner.ActivePlayers[0]);
        play.Do("wait 0.1");
        Assert.Null(Play.Find<Player>());
    }

    [Fact]
    public void OnlinePlayWithoutTheCloudSaysSoAndReturnsToTheMenu()
    {
        var play = new Play(name: "Ann");
        play.Do("wait 1.5");
        // The network is blocked only after the menu has loaded, so the failure happens when
        // PlayOnline is clicked.
        NetworkRunner.Reachable = false;
        Assert.Contains("Status: \"Connection failed - Returning to the menu...\"", play.Do("click PlayOnline", "wait 0.3", "show WorldLoading"));
        Assert.Contains("scenes: DontDestroyOnLoad, Menu", play.Do("wait 1", "show"));
    }

    [Fact]
    public void OfflinePlayRestoresTheSaveAndSaveWritesItBack()
    {
        var play = new Play(offline: true, save: Save);
        play.Do("wait 1.5", "click PlayOffline", "wait 1.5");
        Assert.Equal(GameMode.Single, GameStarter.Instance.runner.GameMode);
        Assert.Equal(("Stone", 3), (Inventory.ItemInventory[0].item.name, Inventory.ItemInventory[0].amount));
        Assert.Equal((40, 2), (Inventory.XP, Inventory.GetStat("Strength").Level));
        Inventory.XP = 25;
        // XP was changed to 25 after loading. The saved slot must hold 25 along with the loaded
        // world, items and stats, and the player's current position.
        play.Do("send GameManager(Clone) Save");
        var saved = SaveManager.Load<SaveSlot>(null);
        Assert.Equal((25, "Hub", 3, 2), (saved.XP, saved.world, saved.inventory.Single().amount, saved.stats[0].Level));
        Assert.Equal((Vector2)Play.Find<Player>().transform.position, saved.lastPos);
    }
}
