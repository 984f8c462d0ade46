/*
 * The contract for usable objects: the object itself, its reach, and the action to run.
 */
using UnityEngine;

public interface Interactable
{
    GameObject GetObject();
    float GetDistance();
    void Interact(PlayerInteraction player);
}
