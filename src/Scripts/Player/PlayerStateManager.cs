/*
 * After Init, checks every frame whether the player stands on a cell of the base tilemap.
 */
using UnityEngine;

public class PlayerStateManager : MonoBehaviour
{
    public bool swimming;
    Player player;

    public void Init(Player _player)
    {
        player = _player;
    }

    private void Update()
    {
        if (player != null) CheckState();
    }

    public void CheckState()
    {
        var map = BaseTilemap.Instance.GetMap();
        // swimming is true exactly when the cell under the player holds no tile.
        swimming = map.GetTile(map.WorldToCell(player.transform.position)) == null;
    }
}
