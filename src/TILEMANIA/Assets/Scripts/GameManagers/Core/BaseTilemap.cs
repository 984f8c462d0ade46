/*
 * Exposes the Tilemap on this object through a static Instance, which is set in Awake, so other
 * code can reach it.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class BaseTilemap : MonoBehaviour
{
    public static BaseTilemap Instance;
    Tilemap map;

    private void Awake()
    {
        Instance = this;
        // The Tilemap must be on this same GameObject; otherwise GetMap returns null.
        map = GetComponent<Tilemap>();
    }

    public Tilemap GetMap() => map;

}
