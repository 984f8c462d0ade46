/*
 * Builds a fresh game for each test and drives it by text commands. The constructor resets the
 * static inventory, save and sign-in state, makes a per-test data folder and optionally writes a
 * save into it, captures console output, seeds Unity's random generator, then starts the host. Do
 * runs commands through that host and returns only what they printed. Parallel test runs are
 * turned off because all this state is static and shared by every test.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the example's game afresh, as `dotnet run --project example` would, and runs its commands.
public class Play
{
    public readonly string Data;
    readonly StringWriter output = new StringWriter();
    readonly Host host;

    public Play(bool offline = false, string name = null, string save = null, string data = null)
    {
        // Unless a folder is passed in, each Play gets its own temp folder, so saves written by
        // one test are never read by another.
        Data = data ?? Path.Combine(Path.GetTempPath(), "tilemania-tests", Guid.NewGuid().ToString());
        // Static game state outlives each test in the same process, so every field is reset before
        // the host starts.
        Inventory.ItemInventory.Clear();
        Inventory.Stats = new SaveSlot().stats.ToList();
        Inventory.XP = 0;
        GameManager.CurrentSave = null;
        SaveSlot.CurrentWorld = null;
        LoadingManager.PLAYER_NAME = LoadingManager.PLAYER_ID = null;
        LoadingManager.CONNECTED = LoadingManager.PLAYING_ONLINE = false;
        Directory.CreateDirectory(Data);
        if (save != null) File.WriteAllText(Path.Combine(Data, ".json"), save);
        // The host writes to the same captured writer, so Do can return what the commands printed.
        Console.SetOut(output);
        // A fixed seed of 7 makes random results repeat on every run.
        UnityEngine.Random.InitState(7);
        Host.Start(offline, name, Data);
        host = new Host(output);
    }

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    public string Do(params string[] commands)
    {
        // Clearing the buffer first means the result holds only this call's output.
        output.GetStringBuilder().Clear();
        foreach (var c in commands) host.Run(c);
        // Errors are checked after all commands have run, and the failure message lists them.
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
        return output.ToString();
    }
}
