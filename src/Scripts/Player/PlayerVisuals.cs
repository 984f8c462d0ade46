/*
 * Init ignores its player and caches the object's own Animator.
 */
using UnityEngine;

public class PlayerVisuals : MonoBehaviour
{
    public Animator anim;

    public void Init(Player _player)
    {
        anim = GetComponent<Animator>();
    }
}
