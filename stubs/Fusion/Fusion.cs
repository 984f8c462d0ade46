// Stand-in for Photon Fusion and its cloud (a game's server, not rebuilt): one session inside this process, with the
// local player as its only player; a Shared session fails while the host makes the cloud unreachable. Spawned
// behaviours get their runner and state authority, [Networked] properties with OnChanged are compared every frame,
// and [Rpc] methods just run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;

namespace Fusion
{
    public class NetworkedAttribute : Attribute
    {
        public string OnChanged;
    }

    public enum RpcSources { All }
    public enum RpcTargets { All }

    public class RpcAttribute : Attribute
    {
        /// <summary>
        /// Both arguments are ignored in this stub. In Fusion they decide who may call the RPC and
        /// who receives it.
        /// </summary>
        public RpcAttribute(RpcSources sources, RpcTargets targets) { }
    }

    public class Changed<T> where T : NetworkBehaviour
    {
        public T Behaviour;
    }

    public struct _32 { }

    public struct NetworkString<TSize> where TSize : struct
    {
        string value;
        /// <summary>
        /// Any string is kept at full length here. In Fusion, NetworkString&lt;_32&gt; limits the
        /// text to 32 characters.
        /// </summary>
        public static implicit operator NetworkString<TSize>(string s) => new NetworkString<TSize> { value = s };
        public override string ToString() => value ?? "";
    }

    public struct PlayerRef
    {
        public int PlayerId;
    }

    public struct NetworkPrefabRef
    {
        public NetworkObject Prefab;
    }

    public enum GameMode { Single, Shared }

    public class StartGameArgs
    {
        public GameMode GameMode;
        public string SessionName;
        public int Scene;
        public NetworkSceneManagerDefault SceneManager;
        public int PlayerCount;
    }

    public class StartGameResult
    {
        public bool Ok;
    }

    public class NetworkObject : Behaviour
    {
        public bool HasStateAuthority { get; internal set; }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkRunner Runner { get; internal set; }
        public virtual void Spawned() { }
    }

    public class NetworkTransform : NetworkBehaviour { }

    public class NetworkSceneManagerDefault : MonoBehaviour { }

    public interface INetworkRunnerCallbacks
    {
        void OnPlayerJoined(NetworkRunner runner, PlayerRef player);
        void OnPlayerLeft(NetworkRunner runner, PlayerRef player);
    }

    public class NetworkRunner : MonoBehaviour
    {
        public static bool Reachable = true;
        public bool ProvideInput;
        public GameMode GameMode { get; private set; }
        public string SessionName { get; private set; }
        public List<PlayerRef> ActivePlayers { get; } = new List<PlayerRef>();
        readonly List<INetworkRunnerCallbacks> callbacks = new List<INetworkRunnerCallbacks>();
        readonly Dictionary<PlayerRef, NetworkObject> playerObjects = new Dictionary<PlayerRef, NetworkObject>();
        readonly List<(NetworkBehaviour behaviour, PropertyInfo property, MethodInfo onChanged, object last)> watched =
            new List<(NetworkBehaviour, PropertyInfo, MethodInfo, object)>();

        public void AddCallbacks(INetworkRunnerCallbacks cb) => callbacks.Add(cb);

        public Task<StartGameResult> StartGame(StartGameArgs args)
        {
            if (args.GameMode == GameMode.Shared && !Reachable) return Task.FromResult(new StartGameResult());
            GameMode = args.GameMode;
            SessionName = args.SessionName ?? Guid.NewGuid().ToString();
            Debug.Log($"Fusion: started a {GameMode} session \"{SessionName}\" on scene {args.Scene}");
            var player = new PlayerRef { PlayerId = ActivePlayers.Count + 1 };
            ActivePlayers.Add(player);
            callbacks.ToList().ForEach(c => c.OnPlayerJoined(this, player));
            // The task is already complete here. Fusion's StartGame completes only after the
            // session is connected.
            return Task.FromResult(new StartGameResult { Ok = true });
        }

        /// <summary>
        /// The inputAuthority argument is ignored here. Fusion gives that player input authority
        /// over the spawned object.
        /// </summary>
        public NetworkObject Spawn(NetworkPrefabRef prefab, Vector3 position, Quaternion rotation, PlayerRef? inputAuthority = null) =>
            Spawn(prefab.Prefab, position, rotation);

        public T Spawn<T>(T prefab, Vector3 position, Quaternion rotation) where T : Behaviour
        {
            var clone = Instantiate(prefab, position, rotation);
            var obj = clone.GetComponent<NetworkObject>();
            obj.HasStateAuthority = true;
            var behaviours = clone.gameObject.GetComponentsInChildren<NetworkBehaviour>(true);
            foreach (var b in behaviours)
            {
                b.Runner = this;
                foreach (var p in b.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var name = p.GetCustomAttribute<NetworkedAttribute>()?.OnChanged;
                    if (name != null) watched.Add((b, p, b.GetType().GetMethod(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic), p.GetValue(b)));
                }
            }
            foreach (var b in behaviours) b.Spawned();
            return clone;
        }

        public void Despawn(NetworkObject obj)
        {
            watched.RemoveAll(w => w.behaviour.gameObject.GetComponentInParent<NetworkObject>() == obj);
            Destroy(obj.gameObject);
        }

        public void SetPlayerObject(PlayerRef player, NetworkObject obj) => playerObjects[player] = obj;

        public void Disconnect(PlayerRef player)
        {
            if (!ActivePlayers.Remove(player)) return;
            callbacks.ToList().ForEach(c => c.OnPlayerLeft(this, player));
            playerObjects.Remove(player);
        }

        void Update()
        {
            for (int i = 0; i < watched.Count; i++)
            {
                var (b, p, m, last) = watched[i];
                if (b == null) { watched.RemoveAt(i--); continue; }
                var now = p.GetValue(b);
                if (Equals(now, last)) continue;
                watched[i] = (b, p, m, now);
                var changed = Activator.CreateInstance(m.GetParameters()[0].ParameterType);
                changed.GetType().GetField("Behaviour").SetValue(changed, b);
                m.Invoke(null, new[] { changed });
            }
        }
    }

    public struct NetworkInput { }
    public enum ShutdownReason { Ok }
    public class SessionInfo { }
    public class HostMigrationToken { }
    public struct SimulationMessagePtr { }
    public static class NetworkRunnerCallbackArgs
    {
        public class ConnectRequest { }
    }
}

namespace Fusion.Sockets
{
    public struct NetAddress { }
    public enum NetConnectFailedReason { Timeout }
}
