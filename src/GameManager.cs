/*
 * Keeps one shared game controller that loads the saved slot into the inventory, stats, XP and
 * player position on start, and writes them back through Save. The networked Seed and generation
 * flags are set through RPCs that any peer may send. Player calls AfterPlayerSpawn shortly after
 * its local spawn, and that raises the static OnInitialize event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fusion;
using LootLocker.Requests;
using UnityEngine;

public class GameManager : NetworkBehaviour
{
    public static GameManager Instance;
    public static SaveSlot CurrentSave;

    NetworkObject netObject;

    [Networked]
    public int Seed { get; set; }

    [Networked]
    public bool Generated { get; set; }
    [Networked]
    public bool GeneratedEntities { get; set; }

    private void Awake()
    {
        // A second copy destroys its own GameObject, so Instance stays the first one created.
        if(Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    private void Start()
    {
        netObject = GetComponent<NetworkObject>();

        // CurrentSave is static, so this load runs only while no slot has been set in this
        // process.
        if (CurrentSave == null)
        {
            CurrentSave = new SaveSlot();
            // Without a stored slot under the player ID, the fresh SaveSlot is used.
            if (SaveManager.HasKey(LoadingManager.PLAYER_ID))
            {
                CurrentSave = SaveManager.Load<SaveSlot>(LoadingManager.PLAYER_ID);
            }
            //Load Inventory
            var toAdd = CurrentSave.inventory.ToList();
            List<ItemSlot> inventory = new List<ItemSlot>();
            toAdd.ForEach(x =>
            {
                // Items are looked up by name under Resources/Items, so a saved name must match an
                // ItemObj asset there.
                var item = Resources.Load<ItemObj>($"Items/{x.itemName}");
                inventory.Add(new ItemSlot(item, x.amount));
            });
            Inventory.PickupItems(inventory);
            var scene = SceneInformation.instance;
            if (scene.world.SavePosition) 
            {
                Player.Instance.transform.position = CurrentSave.lastPos;
            }
            Inventory.Stats = CurrentSave.stats.ToList();
            Inventory.XP = CurrentSave.XP;
        }
    }
    /// <summary>
    /// Builds the slot anew from the current inventory, XP, stats, player position and world name,
    /// then stores it under the player ID that Start reads back.
    /// </summary>
    public void Save()
    {
        CurrentSave = new SaveSlot();
        var inv = CurrentSave.inventory.ToList();
        Inventory.ItemInventory.ForEach(x => inv.Add(new SaveInventorySlot() { itemName = x.item.name, amount = x.amount }));
        CurrentSave.inventory = inv.ToArray();
        CurrentSave.XP = Inventory.XP;
        CurrentSave.stats = Inventory.Stats.ToArray();
        var sceneInfo = SceneInformation.instance;
        CurrentSave.lastPos = Player.Instance.transform.position;
        CurrentSave.world = sceneInfo.world.name;
        SaveManager.Save(LoadingManager.PLAYER_ID, CurrentSave);
    }

    public override void Spawned()
    {
        
        base.Spawned();
    }

    [Rpc(sources: RpcSources.All,
    targets: RpcTargets.All)]
    public void Rpc_SetSeed(int seed)
    {
        Seed = seed;
        Generated = true;
    }
    [Rpc(sources: RpcSources.All,
    targets: RpcTargets.All)]
    public void Rpc_EntitiesGenerated()
    {
        GeneratedEntities = true;
    }

    public static Action OnInitialize;
    public static void AfterPlayerSpawn()
    {
        OnInitialize?.Invoke();
    }
}
