/*
 * Ties the networked player's components together. On spawn, a peer without state authority
 * destroys the objects listed in DestroyIfNetObjIsntMine. The authority becomes Instance,
 * initializes its movement, visuals, state, health and hand, publishes its name, and subscribes to
 * the static spawn and initialize events. A tenth of a second later it calls
 * GameManager.AfterPlayerSpawn, which raises OnInitialized for listeners.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using DG.Tweening;
using Fusion;
using UnityEngine;

public class Player : NetworkBehaviour
{
    #region States

    public PlayerMovement Movement { get; private set; }
    public PlayerVisuals Visuals { get; private set; }
    public PlayerStateManager StateManager { get; private set; }
    public PlayerHealth Health { get; private set; }
    public PlayerHand Hand { get; private set; }
    public NetworkObject netObj;
    public NetworkTransform netTransform;

    #endregion

    public static Player Instance { get; private set; }
    public static bool Initialized;
    public static Action<Player> OnInitialized;
    public static Action<Vector2> OnSpawn;

    [SerializeField, Networked(OnChanged = nameof(OnNameChanged))] 
    private NetworkString<_32> Name { get; set; }

    public PlayerNamer Namer;
    public List<GameObject> DestroyIfNetObjIsntMine;

    private void Awake()
    {
        // Initialized is reset only while no local player has taken Instance yet.
        if (Instance == null) Initialized = false;
        netObj = GetComponent<NetworkObject>();
        netTransform = GetComponent<NetworkTransform>();
        Movement = GetComponent<PlayerMovement>();
        Visuals = GetComponentInChildren<PlayerVisuals>();
        StateManager = GetComponentInChildren<PlayerStateManager>();
        Health = GetComponentInChildren<PlayerHealth>();
        Hand = GetComponentInChildren<PlayerHand>();
    }

    public override void Spawned()
    {
        // Returning here keeps Instance, Initialized and the component Init calls to the
        // authority's own player.
        if (!netObj.HasStateAuthority)
        {
            DestroyIfNetObjIsntMine.ForEach(x => Destroy(x.gameObject));
            return;
        }
        Instance = this;
        Name = LoadingManager.PLAYER_NAME;
        Visuals.Init(this);
        Movement.Init(this);
        StateManager.Init(this);
        Health.Init(this);
        Hand.Init(this);
        // These static subscriptions are removed in OnDestroy so the events stop calling a
        // destroyed player.
        OnSpawn += Spawn;
        Initialized = true;
        GameManager.OnInitialize += GMInit;
        this.DOAfter(() => 
        {
            GameManager.AfterPlayerSpawn();
        }, 0.1f);
    }

    private void OnDestroy()
    {
        OnSpawn -= Spawn;
        GameManager.OnInitialize -= GMInit;
    }

    void GMInit() 
    {
        OnInitialized?.Invoke(this);
    }

    void Spawn(Vector2 pos)
    {
        Movement.spawnWithAnim = true;
        Movement.Spawn(pos);
        StateManager.CheckState();
    }

    /// <summary>
    /// Runs on each peer when the networked Name changes, renaming the GameObject and updating the
    /// name label.
    /// </summary>
    [UnityEngine.Scripting.Preserve] public static void OnNameChanged(Changed<Player> changed)
    {
        var beh = changed.Behaviour;
        beh.gameObject.name = $"Player ({beh.Name})";
        beh.Namer.UpdateName(beh.Name.ToString());
    }
}
