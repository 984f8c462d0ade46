/*
 * A world asset holding a scene name and a save-position flag.
 */
using UnityEngine;

public class WorldObj : ScriptableObject
{
    public string Scene;
    public bool SavePosition;
}
