/*
 * An asset linking tiles to a spawn chance and a weighted table of entities to spawn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class InteractionTile : ScriptableObject
{
    public List<Tile> tiles = new List<Tile>();
    public bool canSpawnEntities;
    public float chance;
    public DropTable<Entity> spawns = new DropTable<Entity>();
}
