/*
 * Tests the startup sign-in. With a name, the player connects and the screen shows "Done!". A
 * failed name fetch after connecting still reaches the menu, and an offline start reports the
 * failure and carries on. Each case ends with the Menu scene loaded.
 */
using Xunit;

public class SignInTests
{
    [Fact]
    public void OnlineSignInSaysDoneThenOpensTheMenu()
    {
        var play = new Play(name: "Ann");
        Assert.Contains("Status: \"Done!\"", play.Do("wait 0.3", "show"));
        Assert.True(LoadingManager.CONNECTED);
        Assert.Equal("Ann", LoadingManager.PLAYER_NAME);
        Assert.False(string.IsNullOrEmpty(LoadingManager.PLAYER_ID));
        Assert.Contains("scenes: DontDestroyOnLoad, Menu", play.Do("wait 3", "show"));
    }

    [Fact]
    public void AFailedNameFetchAfterSignInStillOpensTheMenu()
    {
        var play = new Play(name: "Ann");
        // The connection is expected within 0.03 s. Making the service unreachable after that
        // makes the later name fetch fail, so PLAYER_NAME stays null.
        play.Do("wait 0.03");
        Assert.True(LoadingManager.CONNECTED);
        LootLocker.Requests.LootLockerSDKManager.Reachable = false;
        Assert.Contains("scenes: DontDestroyOnLoad, Menu", play.Do("wait 3", "show"));
        Assert.Null(LoadingManager.PLAYER_NAME);
    }

    [Fact]
    public void UnreachableSignInStartsOfflineThenOpensTheMenu()
    {
        // With offline set, sign-in fails, so no connection flag or player id is set.
        var play = new Play(offline: true);
        Assert.Contains("Loading failed - Starting up in offline mode...", play.Do("wait 0.3", "show"));
        Assert.False(LoadingManager.CONNECTED);
        Assert.Null(LoadingManager.PLAYER_ID);
        Assert.Contains("scenes: DontDestroyOnLoad, Menu", play.Do("wait 1", "show"));
    }
}
