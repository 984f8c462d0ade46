using UnityEngine;

public class PlayerVisuals : MonoBehaviour
{
    public Animator anim;
    Player player;

    public void Init(Player _player)
    {
        player = _player;
        anim = GetComponent<Animator>();
    }
}
