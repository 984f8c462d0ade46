/*
 * Starts a Photon Fusion session for the world scene, either shared online or single-player, while
 * showing progress on an additively loaded loading screen. Start reads the online flag after a
 * short delay, then StartGame creates the NetworkRunner and registers this object for its
 * callbacks. A second delayed step finds the loading manager and picks the connection path. On
 * failure it reports and returns to the menu. When a player joins, this client spawns its avatar
 * and, if it is the first active player, the game manager. Avatars are tracked so OnPlayerLeft can
 * despawn them.
 */
using Fusion.Sockets;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using Fusion;
using System.Linq;

public class GameStarter : MonoBehaviour, INetworkRunnerCallbacks
{
    public static GameStarter Instance { get; private set; }

    public bool Online = false;

    [HideInInspector]
    public NetworkRunner runner;

    [SerializeField] private NetworkPrefabRef networkPlayerPrefab;
    [SerializeField] private NetworkPrefabRef networkGameManager;
    private Dictionary<PlayerRef, NetworkObject> _spawnedCharacters = new Dictionary<PlayerRef, NetworkObject>();

    bool spawned = false;

    private void Awake(){
        // A newer starter replaces the old one, destroying the previous instance's whole
        // GameObject.
        if(Instance != null) Destroy(Instance.gameObject);
        Instance = this;
    }

    private void Start()
    {
        // Online is read inside the delayed action rather than in Start itself.
        this.DOAfter(() => {
            Online = LoadingManager.PLAYING_ONLINE;
            StartGame();
        }, 0.1f);
    }

    private void StartGame(){
        runner = gameObject.AddComponent<NetworkRunner>();
        // ProvideInput lets this runner send local input. AddCallbacks routes the
        // INetworkRunnerCallbacks methods below to this object.
        runner.ProvideInput = true;
        runner.AddCallbacks(this);
        SceneManager.LoadScene("WorldLoading", LoadSceneMode.Additive);
        this.DOAfter(() => {
            // This runs after a delay because the additively loaded WorldLoading scene must
            // contain a WorldLoadingManager by then. The static instance is set here explicitly
            // before SetText is called.
            WorldLoadingManager w = FindObjectOfType<WorldLoadingManager>();
            WorldLoadingManager.instance = w;
            w.SetText("Connecting to the server...");
            if(Online){
                ConnectToServer();
            } else {
                SinglePlayer();
            }
        }, 0.1f);
    }

    async void ConnectToServer()
    {
        // The session name is derived from the current world's name, so clients in the same world
        // join the same shared session.
        var result = await runner.StartGame(new StartGameArgs()
        {
            GameMode = GameMode.Shared,
            SessionName = $"{SceneInformation.instance.world.name}TestRoom",
            Scene = SceneManager.GetActiveScene().buildIndex,
            SceneManager = gameObject.AddComponent<NetworkSceneManagerDefault>()
        });
        // A failed result is sent to Failed. The method is async void, so callers cannot await it.
        if (!result.Ok) Failed();
    }

    async void SinglePlayer()
    {
        // Single mode with PlayerCount 1 runs the same spawning flow locally, without a server.
        var result = await runner.StartGame(new StartGameArgs()
        {
            GameMode = GameMode.Single,
            Scene = SceneManager.GetActiveScene().buildIndex,
            SceneManager = gameObject.AddComponent<NetworkSceneManagerDefault>(),
            PlayerCount = 1
        });
        if (!result.Ok) Failed();
    }

    void Failed()
    {
        WorldLoadingManager.instance.SetText("Connection failed - Returning to the menu...");
        // The failure text stays visible for one second before the menu scene loads.
        this.DOAfter(() => SceneManager.LoadScene("Menu"), 1);
    }

    /*------------------------------------------
                    INetworkCallbacks
    -------------------------------------------*/

    public void OnInput(NetworkRunner runner, NetworkInput input){ }

    /// <summary>
    /// These interface callbacks have empty bodies, so the runner's events are ignored here.
    /// </summary>
    public void OnInputMissing(NetworkRunner runner, PlayerRef player, NetworkInput input){ }

    public void OnShutdown(NetworkRunner runner, ShutdownReason shutdownReason){ }

    public void OnConnectedToServer(NetworkRunner runner){ }

    public void OnDisconnectedFromServer(NetworkRunner runner){ }

    public void OnConnectRequest(NetworkRunner runner, NetworkRunnerCallbackArgs.ConnectRequest request, byte[] token){ }

    public void OnConnectFailed(NetworkRunner runner, NetAddress remoteAddress, NetConnectFailedReason reason){ }

    public void OnUserSimulationMessage(NetworkRunner runner, SimulationMessagePtr message){ }

    public void OnSessionListUpdated(NetworkRunner runner, List<SessionInfo> sessionList){ }

    public void OnCustomAuthenticationResponse(NetworkRunner runner, Dictionary<string, object> data) { }

    public void OnHostMigration(NetworkRunner runner, HostMigrationToken hostMigrationToken){ }

    public void OnReliableDataReceived(NetworkRunner runner, PlayerRef player, ArraySegment<byte> data){ }

    public void OnSceneLoadDone(NetworkRunner runner){ }

    public void OnSceneLoadStart(NetworkRunner runner){ }

    public void OnPlayerJoined(NetworkRunner runner, PlayerRef player)
    {
        //Make Player Characters
        //Whoever joins first spawns the game manager
        if(!spawned){
            // Only the client that sees itself as the sole active player spawns the game manager.
            // Later joiners skip it.
            if (runner.ActivePlayers.Count() == 1)
                runner.Spawn(networkGameManager, Vector2.zero, Quaternion.identity);

            // The spawned flag limits this client to one avatar spawn, even when OnPlayerJoined
            // fires for other players. It also stops Dictionary.Add from ever seeing a duplicate
            // key.
            spawned = true;
            NetworkObject networkPlayerObject = runner.Spawn(networkPlayerPrefab, Vector2.zero, Quaternion.identity, player);

            // Keep track of the player avatars for easy access
            runner.SetPlayerObject(player, networkPlayerObject);
            _spawnedCharacters.Add(player, networkPlayerObject);
        }
    }

    public void OnPlayerLeft(NetworkRunner runner, PlayerRef player)
    {
        //Despawn player
        if (_spawnedCharacters.TryGetValue(player, out NetworkObject networkObject))
        {
            // Only avatars this client recorded in _spawnedCharacters are despawned. An unknown
            // player is ignored.
            runner.Despawn(networkObject);
            _spawnedCharacters.Remove(player);
        }
    }
}
