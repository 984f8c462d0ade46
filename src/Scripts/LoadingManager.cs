/*
 * Runs the startup screen. It opens a LootLocker guest session, stores the player identifier and
 * name in static fields, then fades out and loads the scene named in loadAfter. A failed session
 * still loads that scene after one second, with CONNECTED left false.
 */
using LootLocker;
using LootLocker.Requests;
using UnityEngine;
using TMPro;
using DG.Tweening;

public class LoadingManager : MonoBehaviour
{
    public TextMeshProUGUI text;
    public CanvasGroup group;
    public string loadAfter;

    public static string PLAYER_NAME;
    public static string PLAYER_ID;
    public static bool CONNECTED;
    public static bool PLAYING_ONLINE;

    private void Start()
    {
        text.text = "Connecting to LootLocker...";
        group.Group(true);
        CONNECTED = false;
        LootLockerSDKManager.StartGuestSession(UserLoggedIn);
    }

    void UserLoggedIn(LootLockerGuestSessionResponse status)
    {
        if (status.success)
        {
            CONNECTED = true;
            // GameManager uses this identifier as the save key.
            PLAYER_ID = status.player_identifier;
            LootLockerSDKManager.GetPlayerName(name => 
            {
                // The scene loads whether or not the name lookup succeeds; on failure PLAYER_NAME
                // keeps its previous value.
                if (name.success)
                {
                    PLAYER_NAME = name.name;
                    ActuallyLoad();
                }
                else ActuallyLoad();
            });
        }
        else
        {
            text.text = "Loading failed - Starting up in offline mode...";
            this.DOAfter(() => 
            {
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(loadAfter);
            }, 1);
        }
    }
    void UsernameSet(PlayerNameResponse name)
    {
        if (name.success)
        {
            PLAYER_NAME = name.name;
            ActuallyLoad();
        }
        else ActuallyLoad();
    }

    void CallLoad() 
    {
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(loadAfter);
    }

    /// <summary>
    /// Shows Done for 0.5 seconds, fades the group out over 0.5 seconds, and starts the scene load
    /// only when the fade completes.
    /// </summary>
    void ActuallyLoad()
    {
        text.text = "Done!";
        this.DOAfter(() =>
        {
            group.Group(false, 0.5f,
            () =>
            {
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(loadAfter);
            });
        }, 0.5f);
    }
}
