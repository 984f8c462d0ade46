/*
 * Places the player or moves it in a straight line over a set time, playing an animation. Starting
 * a new move or a spawn stops any move still running. Init must run first, because Spawn and GOTO
 * both use player.Visuals.
 */
using System;
using System.Collections;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public bool inVoid;
    public bool spawnWithAnim;
    Player player;
    Coroutine move;

    public void Init(Player _player)
    {
        player = _player;
        VoidPortalMenu.OnClose += LeaveVoid;
    }

    private void OnDestroy()
    {
        VoidPortalMenu.OnClose -= LeaveVoid;
    }

    void LeaveVoid() => inVoid = false;

    public void Spawn(Vector2 pos)
    {
        if (move != null) StopCoroutine(move);
        transform.position = pos;
        player.Visuals.anim.Play(spawnWithAnim ? "Spawn" : "Idle");
    }

    public void GOTO(Vector2 target, float seconds, Action arrived, string animation)
    {
        if (move != null) StopCoroutine(move);
        player.Visuals.anim.Play(animation);
        move = StartCoroutine(Move());

        IEnumerator Move()
        {
            Vector2 from = transform.position;
            // Moves linearly by elapsed time. With seconds 2, the player is halfway after 1
            // second. The final line snaps to the target, and a duration of 0 or less skips the
            // loop.
            for (float t = 0; t < seconds; t += Time.deltaTime)
            {
                transform.position = Vector2.Lerp(from, target, t / seconds);
                yield return null;
            }
            transform.position = target;
            move = null;
            // Fires only when the move finishes. A move stopped by Spawn or a newer GOTO never
            // calls arrived.
            arrived?.Invoke();
        }
    }
}
