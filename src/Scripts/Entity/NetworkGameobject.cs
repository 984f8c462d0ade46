/*
 * Keeps a GameObject's active state in sync over the network: when the networked Active property
 * changes, SetActive applies it to the GameObject.
 */
using Fusion;
using UnityEngine;
using UnityEngine.Scripting;

public class NetworkGameobject : NetworkBehaviour
{
    [Networked(OnChanged = nameof(SetActive))] public bool Active { get; set; }

    [Preserve]
    public static void SetActive(Changed<NetworkGameobject> net)
    {
        var beh = net.Behaviour;
        beh.gameObject.SetActive(beh.Active);
    }
}
