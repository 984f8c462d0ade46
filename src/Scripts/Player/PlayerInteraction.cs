/*
 * When the Interact action starts, uses the nearest interactable that is within its own reach.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerInteraction : MonoBehaviour
{
    public Player player;

    private void Awake()
    {
        player = GetComponent<Player>();
    }

    private void Start()
    {
        // Subscribes in Start and unsubscribes in OnDestroy, so the handler stops with the object.
        InputManager.Input.Player.Interact.started += Interact;
    }

    private void OnDestroy()
    {
        InputManager.Input.Player.Interact.started -= Interact;
    }

    void Interact(InputAction.CallbackContext ctx)
    {
        float Dist(Interactable i) => Vector2.Distance(i.GetObject().transform.position, transform.position);
        // Scans every MonoBehaviour in the scene. OrderBy is stable, so equal distances keep scan
        // order. If nothing is in reach, the call does nothing.
        var nearest = FindObjectsOfType<MonoBehaviour>().OfType<Interactable>()
            .Where(i => Dist(i) <= i.GetDistance()).OrderBy(Dist).FirstOrDefault();
        nearest?.Interact(this);
    }
}
