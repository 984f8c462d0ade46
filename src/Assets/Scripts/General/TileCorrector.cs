/*
 * Splits a hand-painted base tilemap into sorted layer tilemaps at startup. Awake initializes
 * every layer's biome drop tables. Start clones a Tilemap prefab from Resources into a bottom map
 * and one map per layer, hides the base map and runs Generate. Generate visits each cell of the
 * base map's bounds and skips water. It copies the tile to the bottom map unless some layer's
 * biome table lists it; in that case a random draw from that table goes to that layer's map.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.Tilemaps;
using UnityEngine.Serialization;

public class TileCorrector : MonoBehaviour
{
    public static TileCorrector Instance { get; private set; }
    [FormerlySerializedAs("tiles")]
    public List<GeneratedTiles> tileLayers;

    [HideInInspector]
    public Tilemap baseTilemap;

    [HideInInspector]
    public Dictionary<string, Tilemap> tilemapLayers = new Dictionary<string, Tilemap>();
    private Tilemap bottomMap;
    private static Tilemap _defaultTilemap;
    private static Grid grid;

    [Header("Debug")]
    // feature for debugging generation time
    public bool recordTime = false;

    public bool regenerateOnValidate = false;
    public Tile waterTile;

    private void Awake()
    {
        if (Instance == null) Instance = this;
        else Destroy(this.gameObject);

        foreach (GeneratedTiles x in tileLayers) x.Init();
    }

    private void Start()
    {
        baseTilemap = GetComponentInChildren<Tilemap>();
        grid = GetComponentInChildren<Grid>();
        _defaultTilemap = Resources.Load<Tilemap>("Tilemap");
        
        // bottom tilemap becomes the base tilemap if no layer is specified for it
        bottomMap = Instantiate(_defaultTilemap, Vector2.zero, Quaternion.identity);
        bottomMap.transform.parent = grid.transform;
        bottomMap.gameObject.name = "Bottom (/Tiles with no layer)";
        // Sorting order -5 draws the unlayered tiles beneath any layer map whose layer value is
        // above -5.
        bottomMap.GetComponent<TilemapRenderer>().sortingOrder = -5;

        baseTilemap.GetComponent<TilemapRenderer>().enabled = false;
        
        foreach (GeneratedTiles x in tileLayers)
        {
            Tilemap t = Instantiate(_defaultTilemap, Vector2.zero, Quaternion.identity);
            t.transform.parent = grid.transform;
            t.gameObject.name = x.name;
            t.GetComponent<TilemapRenderer>().sortingOrder = x.layer;
            // Dictionary.Add throws if two layers share a name, so layer names must be unique.
            tilemapLayers.Add(x.name, t);
        }

        Generate();
    }

    void Generate()
    {
        float timer = Time.realtimeSinceStartup;

        // get tilemap data
        Vector3Int size = baseTilemap.size;
        Vector2Int origin = new Vector2Int(baseTilemap.origin.x, baseTilemap.origin.y);

        // loop through each tile on base tilemap
        for (int y = 0; y < size.y; y++)
        {
            for (int x = 0; x < size.x; x++)
            {
                Vector3Int pos = new Vector3Int(x + origin.x, y + origin.y, 0);
                Tile baseTile = (Tile)baseTilemap.GetTile(pos);

                if (baseTile == waterTile) continue;

                // finds the layer that corresponds to base tile in database
                DropTable<Tile> table = null;
                // The outer Find stops at the first layer with a matching biome, and the inner
                // Find at that layer's first biome whose table contains the tile. The lambda
                // leaves that biome's table in table as a side effect.
                GeneratedTiles results = tileLayers.Find(layer => layer.biome.Find(b =>
                {
                    if (!b.table.items.Any(item => item.item == baseTile)) return false;
                    table = b.table;
                    return true;
                }) != null);
                if (table == null) // sets bottom tile to base tile
                    bottomMap.SetTile(pos, baseTile);
                else // sets other tiles to their respective tile layers
                {
                    // The draw may differ from the painted tile, and a water result leaves the
                    // cell empty on every map.
                    Tile tile = table.GetItem();
                    if (tile == waterTile) continue;
                    tilemapLayers[results.name].SetTile(pos, tile);
                }
            }
        }

        float time = Time.realtimeSinceStartup - timer;
        // Rounds to two decimals, e.g. 1.2345 s becomes 123.45, then 123, then 1.23.
        time = Mathf.Round(time * 100) / 100;
        if (recordTime) print(string.Format("Generating took {0} seconds.", time));
        DebugExt.SaveTime(time);
    }
}
