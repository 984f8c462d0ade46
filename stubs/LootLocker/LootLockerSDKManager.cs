// Stand-in for the LootLocker sign-in service (not rebuilt): answers a frame later, as a web request would.
// The guest id is kept in persistentDataPath like the SDK keeps it on the device; the host sets reachability and name.
using System;
using System.IO;
using UnityEngine;

namespace LootLocker
{
    public class LootLockerResponse
    {
        public bool success;
    }
}

namespace LootLocker.Requests
{
    public class LootLockerGuestSessionResponse : LootLockerResponse
    {
        public string player_identifier;
    }

    public class PlayerNameResponse : LootLockerResponse
    {
        public string name;
    }

    public static class LootLockerSDKManager
    {
        public static bool Reachable = true;
        public static string PlayerName = "";

        public static void StartGuestSession(Action<LootLockerGuestSessionResponse> onComplete) => Engine.NextFrame(() =>
        {
            var file = Path.Combine(Application.persistentDataPath, "LootLockerGuestPlayerID");
            if (Reachable && !File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString());
            // Fails only through Reachable; the real service can also fail on its own.
            onComplete(new LootLockerGuestSessionResponse { success = Reachable, player_identifier = Reachable ? File.ReadAllText(file) : null });
        });

        public static void GetPlayerName(Action<PlayerNameResponse> onComplete) =>
            Engine.NextFrame(() => onComplete(new PlayerNameResponse { success = Reachable, name = Reachable ? PlayerName : null }));
    }
}
