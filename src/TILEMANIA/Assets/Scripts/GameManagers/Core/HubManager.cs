/*
 * Places the player at the hub's primary portal once the player is initialized, then fades out the
 * loading screen.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class HubManager : MonoBehaviour
{
    public VoidPortalScript primaryPortal;

    private void Start(){
        Player.OnInitialized += Init;
    }
    
    private void OnDestroy(){
        // Unsubscribing keeps the static event from calling a destroyed hub.
        Player.OnInitialized -= Init;
    }

    public void Init(Player player){
        // The spawn position is passed through Player.OnSpawn. The fade begins right after, so the
        // player is placed first.
        Player.OnSpawn?.Invoke(primaryPortal.transform.position);
        WorldLoadingManager.instance.FadeToUnload();
    }

}
