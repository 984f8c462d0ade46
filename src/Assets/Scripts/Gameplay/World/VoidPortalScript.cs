/*
 * An interactable portal with a fixed interaction distance of 0.4. Interacting marks the player's
 * movement as in the void and calls GOTO toward the portal, passing half the distance as the
 * second argument. The portal menu opens from the callback handed to GOTO.
 */
using UnityEngine;

public class VoidPortalScript : MonoBehaviour, Interactable
{
    public GameObject GetObject() => gameObject;
    public float GetDistance() => 0.4f;

    public void Interact(PlayerInteraction player)
    {
        var movement = player.player.Movement;
        
        movement.inVoid = true;
            
        movement.GOTO(transform.position, Vector2.Distance(transform.position, movement.transform.position) * 0.5f, () =>
        {
            VoidPortalMenu.Instance.Open();
        }, "Void");
    }
}
