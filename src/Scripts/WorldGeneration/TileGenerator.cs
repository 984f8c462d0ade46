/*
 * Procedurally builds the tile world once a Player initializes. Generate fixes a seed, sizes the
 * A* grid, and subtracts a square falloff from noise heights so the edges sink. It writes each
 * cell through SetTile, which picks a height layer and a biome table and draws a tile into both
 * the base tilemap and that layer's tilemap. It then rescans pathfinding, initializes the
 * environment and places the portal and player spawn near the centre. Finally it either fades out
 * loading or starts GenerateEntities, which spawns networked entities on eligible tiles.
 * GeneratedTiles, BiomeTiles and BiomeHeights hold the inspector data mapping heights and biome
 * values to drop tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using LibNoise;
using LibNoise.Generator;
using UnityEngine.Serialization;
using Pathfinding;
using UnityEngine.SocialPlatforms;
using Fusion;
using Pathfinding.Util;
using Random = UnityEngine.Random;
using Voronoi = LibNoise.Generator.Voronoi;

public class TileGenerator : MonoBehaviour
{
    public static TileGenerator Instance { get; private set; }

    public enum NoiseType
    {
        Perlin,
        Voronoi,
        Billow,
    };

    private const float MaxPlayerDist = 40;

    [Header("General")]
    public int size = 500;
    public float detail = 3;
    
    [FormerlySerializedAs("tiles")] [Header("Tiles")]
    public List<GeneratedTiles> tileLayers;
    
    [HideInInspector]
    public Tilemap baseTilemap;
    public NoiseType noiseType;

    [Header("Seed")]
    public bool generateSeed = true;

    private Grid grid; // grid for generating tilemaps for more layers
    private Tilemap _defaultTilemap;
    private EnvironmentManager envman;
    private AstarPath pathGrid;

    public Tile waterTile;
    public VoidPortalScript portal;

    [HideInInspector]
    // list of the generated entities
    public List<Entity> generatedEntities = new List<Entity>();

    [HideInInspector]
    public Dictionary<string, Tilemap> tilemapLayers = new Dictionary<string, Tilemap>();

    [Header("Biomes")]
    public BiomeHeights biomeHeights;
    public NoiseType biomeType;
    public float biomeDetail;

    [Header("Noise")]
    public float voronoiFreq;
    public float voronoiDispl;
    public float billowFreq;
    public float billowIacur;
    public float billowPersist;
    public int billowOctaves;

    [FormerlySerializedAs("falloffvar3")]
    public float falloffPower = 3;
    [FormerlySerializedAs("fallofvar4")]
    public float falloffNeg = 2.2f;

    [Header("Debug")]
    // feature for debugging generation time
    public bool recordTime = false;

    // generate when variables are changed in the editor
    public bool regenerateOnValidate = false;

    public static Transform EntityManagerTransform;

    private void Awake()
    {
        if (Instance == null) Instance = this;
        else Destroy(this.gameObject);

        // Layer tilemaps are created here so every name SetTile looks up exists before Generate
        // first runs.
        foreach (GeneratedTiles x in tileLayers) x.Init();
        
        baseTilemap = GetComponentInChildren<Tilemap>();
        grid = GetComponentInChildren<Grid>();
        _defaultTilemap = Resources.Load<Tilemap>("Tilemap");
        pathGrid = GetComponentInChildren<AstarPath>();
        envman = GetComponentInChildren<EnvironmentManager>();

        foreach (GeneratedTiles x in tileLayers)
        {
            Tilemap t = Instantiate(_defaultTilemap, Vector2.zero, Quaternion.identity);
            t.transform.parent = grid.transform;
            t.gameObject.name = x.name;
            t.GetComponent<TilemapRenderer>().sortingOrder = x.layer;
            tilemapLayers.Add(x.name, t);
        }
        
        // Generation is driven by Player.OnInitialized; OnDestroy removes the handler so the event
        // does not call into a destroyed generator.
        Player.OnInitialized += Generate;
    }

    private void OnDestroy()
    {
        Player.OnInitialized -= Generate;
    }

    private void OnValidate()
    {
        foreach (GeneratedTiles x in tileLayers) x.Init();

        // Tables are re-initialized in the editor too, but regeneration only happens in play mode
        // with regenerateOnValidate set.
        if (!Application.isPlaying) return;

        if (regenerateOnValidate)
            Generate(null);
    }

    void Generate(Player p)
    {
        WorldLoadingManager.instance.SetText("Generating world...");

        GameManager instance = GameManager.Instance;
        float timer = Time.realtimeSinceStartup;

        // A new seed in -1000..1000 is chosen only before the world is first generated, and it is
        // sent through Rpc_SetSeed rather than set directly.
        if (!instance.Generated)
        {
            int newSeed = Mathf.RoundToInt(Random.value * 1000);
            newSeed = Random.value > 0.5 ? newSeed : -newSeed;
            instance.Rpc_SetSeed(newSeed);
        }

        // Entities from a previous run are destroyed; the null-conditional skips null list
        // entries.
        generatedEntities.ForEach((x) => Destroy(x?.gameObject));
        generatedEntities.Clear();

        size = Mathf.Abs(size);

        Vector2Int origin = -new Vector2Int(size, size) / 2;

        GridGraph grid = (GridGraph)pathGrid.graphs[0];
        // Integer division: size 500 gives a 10 by 10 node graph with 0.5 node size.
        grid.SetDimensions(size / 50, size / 50, 0.5f);
        grid.center = Vector2.zero;

        float[,] heights = new float[size, size];
        
        // generate falloff
        for (int j = 0; j < size; j++)
            for (int i = 0; i < size; i++)
            {
                // Maps the index to -1..1 and takes the larger axis, so distance is 0 at the
                // centre and 1 along a square border.
                float xn = (float)i / size * 2 - 1;
                float yn = (float)j / size * 2 - 1;
                float distance = Mathf.Max(Mathf.Abs(xn), Mathf.Abs(yn));

                // With falloffPower 3 and falloffNeg 2.2, distance 0 gives 0 and distance 1 gives
                // 1. Distance 0.5 gives 0.125 / (0.125 + 1.331) ≈ 0.086, so heights drop sharply
                // only near the edges.
                float h = (Mathf.Pow(distance,falloffPower)) / (Mathf.Pow(distance,falloffPower) + Mathf.Pow((falloffNeg - falloffNeg * distance), falloffPower));
                heights[i,j] = h;
            }

        // generate noise
        for (int j = 0; j < size; j++)
            for (int i = 0; i < size; i++)
            {
                // Both samples are offset by the seed so each seed reads a different noise region;
                // the first chooses the height layer, the second the biome.
                SetTile(new Vector3Int(origin.x + i, origin.y + j, 0),
                    GenerateHeight(i / detail + instance.Seed, j / detail + instance.Seed, noiseType) - heights[i, j], 
                    GenerateHeight(i / biomeDetail + instance.Seed, j / biomeDetail + instance.Seed, biomeType));
            }
        
        pathGrid.Scan();
        envman.Init();
        
        // finds the closest tile to 0 0
        Tile smallestTile = null;
        Vector2 smallestOffset = Vector2.zero;
        float dist = float.MaxValue;
        // Only non-null cells of the base map count, so water cells, which SetTile leaves empty,
        // are never chosen.
        for (int j = baseTilemap.origin.y; j < baseTilemap.origin.y + baseTilemap.size.y; j++)
            for (int i = baseTilemap.origin.x; i < baseTilemap.origin.x + baseTilemap.size.x; i++)
            {
                TileBase bt = baseTilemap.GetTile(new Vector3Int(i, j, 0));
                if (bt == null) continue;
                
                Vector2 v = new Vector2(i, j);
                float d = Vector2.Distance(v, Vector2.zero);
                if (d < dist)
                {
                    smallestTile = (Tile)bt;
                    dist = d;
                    smallestOffset = v;
                }
            }

        // moves spawn closer to the centre
        var spawnDirection = smallestOffset - Vector2.zero;
        spawnDirection.Normalize();
        // Halving matches the 0.5 scale used for entity positions, and adding the unit direction
        // pushes the spawn one unit further out, e.g. tile (4, 0) becomes (3, 0). With no tiles
        // the offset stays at zero.
        smallestOffset *= 0.5f;
        smallestOffset += spawnDirection;

        portal.transform.position = smallestOffset;
        Player.OnSpawn?.Invoke(smallestOffset);
        
        float time = Time.realtimeSinceStartup - timer;
        time = Mathf.Round(time * 100) / 100;
        if (recordTime) print(string.Format("Generating took {0} seconds.", time));
        DebugExt.SaveTime(time);

        // Entities are spawned only once per game; after GeneratedEntities is set, later
        // generations just call FadeToUnload.
        if (instance.GeneratedEntities)
        {
            WorldLoadingManager.instance.FadeToUnload();
        } else
            StartCoroutine(GenerateEntities());
    }

    public void GenerateNew(bool newSeed)
    {
        if (!Application.isPlaying) return;

        GameManager instance = GameManager.Instance;
        // Unlike Generate, this sets Seed directly; Generate keeps the seed once Generated is
        // true.
        if (newSeed)
        {
            instance.Seed = Mathf.RoundToInt(Random.value * 1000);
            instance.Seed = Random.value > 0.5 ? instance.Seed : -instance.Seed;
        }

        // Tilemaps are cleared first because SetTile skips water cells and would otherwise leave
        // old tiles there.
        baseTilemap.ClearAllTiles();

        foreach (KeyValuePair<string, Tilemap> t in tilemapLayers)
        {
            t.Value.ClearAllTiles();
        }

        Generate(null);
    }

    float GenerateHeight(float x, float y, NoiseType n)
    {
        // summons the noise function from Libnoise, takes in noise type then passes layer parameters
        switch (n)
        {
            case NoiseType.Perlin:
                {
                    return Mathf.PerlinNoise(x, y);
                }
            case NoiseType.Voronoi:
                {
                    // A new generator is built for every sample, with the inspector parameters as
                    // its settings.
                    Voronoi noise = new Voronoi(voronoiFreq, voronoiDispl, 1, true);
                    return (float)noise.GetValue(x, y, 0);
                }
            case NoiseType.Billow:
                {
                    Billow noise = new Billow(billowFreq, billowIacur, billowPersist, billowOctaves, 1, QualityMode.High);
                    return (float)noise.GetValue(x, y, 0);
                }
        }

        return 0;
    }

    void SetTile(Vector3Int pos, float h, float b)
    {
        // GetClosest selects the layer from height h; that layer's biome table is then chosen from
        // b.
        GeneratedTiles ct = tileLayers.GetClosest(h);
        
        Tile tile = ct.GetTiles(b, biomeHeights).GetItem();
        
        // Water is never written, leaving those cells empty on every map.
        if (tile == waterTile) return;
        
        baseTilemap.SetTile(pos, tile);

        // Layer names were registered in Awake; an unknown name would leave t null.
        tilemapLayers.TryGetValue(ct.name, out Tilemap t);
        t.SetTile(pos, tile);
    }

    IEnumerator GenerateEntities()
    {
        yield return new WaitForSeconds(0.1f);
        
        WorldLoadingManager.instance.SetText("Generating entities...");
        
        NetworkRunner runner = GameStarter.Instance.runner;
        EntityManagerTransform = envman.transform;
        
        // The flag is raised before spawning so a later Generate call skips this coroutine.
        GameManager.Instance.Rpc_EntitiesGenerated();
        
        for (int j = baseTilemap.origin.y; j < baseTilemap.origin.y + baseTilemap.size.y; j++)
        {
            for (int i = baseTilemap.origin.x; i < baseTilemap.origin.x + baseTilemap.size.x; i++)
            {
                // do tile spawning for entities

                Tile t = (Tile)baseTilemap.GetTile(new Vector3Int(i, j, 0));
                InteractionTile interactionTile = t.GetITile();

                if (interactionTile == null || !interactionTile.canSpawnEntities) continue;

                // chance is a per-tile probability, e.g. 0.1 spawns on about one eligible tile in
                // ten.
                if (Random.value < interactionTile.chance)
                {
                    // get random spawn
                    Entity spawnedEntity = interactionTile.spawns.GetItem();
                    // spawn it
                    Entity spawned = runner.Spawn(spawnedEntity, new Vector2(i, j) * .5f, Quaternion.identity);
                    generatedEntities.Add(spawned);
                }
            }
            
            // Yields every fifth row to spread spawning across frames; j % 5 is also 0 for
            // negative multiples of 5.
            if (j % 5 == 0) yield return new WaitForEndOfFrame();
        }
        
        WorldLoadingManager.instance.FadeToUnload();
    }
}

[Serializable]
public class GeneratedTiles
{
    public string name;
    public int layer;
    
    public List<BiomeTiles> biome = new List<BiomeTiles>();

    [Range(0, 1)] 
    public float place;
    
    public void Init()
    {
        for (int i = 0; i < biome.Count; i++)
            biome[i].table.Init();
    }

    public DropTable<Tile> GetTiles(float h, BiomeHeights b)
    {
        // Starting at 1 means only a biome within distance 1 of h can match, and strict < keeps
        // the first of tied biomes. E.g. heights 0.2 and 0.7 with h = 0.5 give differences 0.3 and
        // 0.2, choosing the second.
        float smallestDist = 1;
        Biome smallestBiome = null;
        foreach (Biome biome in b.biomes)
        {
            float diff = Mathf.Abs(h - biome.height);
            if (diff < smallestDist)
            {
                smallestDist = diff;
                smallestBiome = biome;
            }
        }

        if (smallestBiome != null)
        {
            BiomeTiles f = biome.Find(x => x.biome == smallestBiome.name);
            if (f != null) return f.table;
        }
        
        // Falls back to the first biome's table when no biome matched or the layer lacks an entry
        // for it, and to null when the layer has no biomes.
        return biome.Count > 0 ? biome[0].table : null;
    }

}

[Serializable]
public class BiomeTiles
{
    public string biome;
    public DropTable<Tile> table;
}

[Serializable]
public class BiomeHeights
{
    public List<Biome> biomes;

    [HideInInspector]
    public Dictionary<float, Biome> biomeKeys = new Dictionary<float, Biome>();
}

[Serializable]
public class Biome
{
    public string name;

    [Range(0, 1)]
    public float height;
}
