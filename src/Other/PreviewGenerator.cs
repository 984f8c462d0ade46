/*
 * Draws an island-style map preview into a texture shown on a RawImage. Generate builds a square
 * falloff map that rises from 0 at the centre to 1 at the border and subtracts it from seeded
 * Perlin noise to get a height. The height picks a tile layer and a second Perlin value picks the
 * tile. Each pixel takes that tile sprite's average colour, cached per tile, or BG for water. A
 * second pass paints background pixels that touch land black as an outline. Tile layers are
 * initialised on Awake and on every inspector change.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class PreviewGenerator : MonoBehaviour
{
    public Texture2D tex;
    [Header("General")] 
    public int size = 60;
    public float detail = 3f;
    
    [Header("Seed")] public bool generateSeed = true;
    [DisplayWithoutEdit] public int seed = 0;

    [Header("Tiles")] 
    [FormerlySerializedAs("tiles")] public System.Collections.Generic.List<GeneratedTiles> tileLayers;
    public Tile waterTile;

    private RawImage image;
    
    [Header("Biomes")]
    public BiomeHeights biomeHeights;
    public float biomeDetail;

    [Header("Debug")]
    public bool recordTime = false;
    public bool regenerateOnValidate = false;

    /// <summary>
    /// Average colour per tile for this component's lifetime, so each tile's texture is scanned
    /// once.
    /// </summary>
    private System.Collections.Generic.Dictionary<Tile, Color> tcol = new System.Collections.Generic.Dictionary<Tile, Color>();
    
    Color BG = new Color(240f/255f, 227f/255f, 185f / 255f);

    [FormerlySerializedAs("falloffvar3")] public float falloffPower = 3f;
    [FormerlySerializedAs("fallofvar4")] public float falloffNeg = 2.2f;
    
    private void Awake()
    {
        foreach (var t in tileLayers)
            t.Init();
    }
    
    private void Start()
    {
        image = GetComponent<RawImage>();
        
        if (generateSeed)
        {
            // The seed lands in -1000..1000, with the sign set by a second random draw. It offsets
            // both noise samples, so the same seed redraws the same map.
            seed = Mathf.RoundToInt(UnityEngine.Random.value * 1000);
            seed = UnityEngine.Random.value > 0.5 ? seed : -seed;
        }
        Generate();
    }

    void OnValidate()
    {
        foreach (var t in tileLayers)
            t.Init();
        
        if (!Application.isPlaying) return;

        if (regenerateOnValidate)
            Generate();
    }


    private void Generate()
    {
        var startTime = Time.realtimeSinceStartup;
        // A negative size from the inspector is turned positive before the arrays and texture are
        // sized.
        size = Mathf.Abs(size);
        float[,] falloffMap = new float[size, size];

        for(int y = 0; y < size; y++)
        {
            for(int x = 0; x < size; x++)
            {
                // Maps the pixel index to -1..1 across the map. v takes the larger of the two axis
                // distances, so the falloff contour is square.
                float _x = x / (float)size * 2 - 1;
                float _y = y / (float)size * 2 - 1;

                float v = Mathf.Max(Mathf.Abs(_x), Mathf.Abs(_y));
                // Gives 0 at the centre (v = 0) and 1 at the border (v = 1). With falloffPower 3
                // and falloffNeg 2.2, v = 0.5 gives 0.125 / (0.125 + 1.1^3) ≈ 0.086, so heights
                // drop sharply only near the edge.
                float val = Mathf.Pow(v, falloffPower) / (Mathf.Pow(v, falloffPower) + Mathf.Pow(falloffNeg - falloffNeg * v, falloffPower));
                falloffMap[x, y] = val;
            }
        }

        // The assigned texture is resized to size x size before any pixel is written.
        tex.Resize(size,size);
        Color[,] pxls = new Color[size, size];
        tex.Apply();

        for(int x = 0; x < size; x++)
        {
            for(int y = 0; y < size; y++)
            {
                // Dividing by detail spreads the noise, so a larger detail gives larger, smoother
                // features. The falloff pushes the edges to a height at or below 0.
                float perlin = Mathf.PerlinNoise(x / detail + seed, y / detail + seed) - falloffMap[x, y];
                float biome = Mathf.PerlinNoise(x / biomeDetail + seed, y / biomeDetail + seed);
                GenerateColor(x, y, perlin, biome, ref pxls);
            }
        }

        for(int x = 0; x < size; x++)
        {
            for(int y = 0; y < size; y++)
            {
                Color col = pxls[x, y];
                if (col == BG)
                {
                    // Only the texture pixel turns black; pxls keeps BG there, so later neighbour
                    // checks still read that pixel as background.
                    if (IsNeigh(ref pxls, ref x, ref y))
                    {
                        pxls[x, y] = col;
                        tex.SetPixel(x, y, Color.black);
                    }
                }
            }
        }

        tex.anisoLevel = 1;
        tex.filterMode = FilterMode.Point;

        tex.Apply();

        image.texture = tex;

        float time = Time.realtimeSinceStartup - startTime;
        // Rounded to two decimals, so 0.1234 s becomes 0.12. DebugExt.SaveTime gets the time even
        // when recordTime is off.
        time = Mathf.Round(time * 100f) / 100f;
        if (recordTime)
            print($"Generating took {time} seconds.");
        DebugExt.SaveTime(time);
    }

    /// <summary>
    /// True when any of the eight surrounding pixels is land. The ref parameters are only read.
    /// </summary>
    private bool IsNeigh(ref Color[,] pxls, ref int x, ref int y)
    {
        return IsLand(x - 1, y - 1, ref pxls) || IsLand(x + 1, y - 1, ref pxls) || IsLand(x + 1, y + 1, ref pxls) ||
               IsLand(x - 1, y + 1, ref pxls) || IsLand(x + 1, y, ref pxls) || IsLand(x - 1, y, ref pxls) ||
               IsLand(x, y + 1, ref pxls) || IsLand(x, y - 1, ref pxls);
    }

    /// <summary>
    /// Neighbours outside the map count as not land. A pixel is land unless its colour is BG or
    /// black.
    /// </summary>
    private bool IsLand(int _x, int _y, ref Color[,] pxls)
    {
        if (_x < 0 || _y < 0)
            return false;
        if (_x > pxls.GetLength(0) -1 || _y > pxls.GetLength(1)-1)
            return false;
        var col = pxls[_x, _y];
        return col != BG && col != Color.black;
    }

    private void GenerateColor(int x, int y, float h, float b, ref Color[,] pxls)
    {
        // The height picks the layer through GetClosest, and the biome value with biomeHeights
        // picks the tile through GetTiles and GetItem.
        GeneratedTiles layer = tileLayers.GetClosest(h);
        var t = layer.GetTiles(b, biomeHeights).GetItem();
        
        var col = GetAvgCol(t, ref pxls);
        
        pxls[x, y] = col;
        tex.SetPixel(x, y, col);
    }

    /// <summary>
    /// Averages the red, green and blue of every pixel in the sprite's texture, ignoring alpha, and
    /// caches the result per tile. The water tile returns BG without being cached.
    /// </summary>
    private Color GetAvgCol(Tile t, ref Color[,] pxls)
    {
        if (tcol.TryGetValue(t, out var col))
            return col;

        if (t == waterTile)
            return BG;
        
        
        var texture = t.sprite.texture;
        var colors = texture.GetPixels();

        float r = 0;
        float g = 0;
        float b = 0;
        for (int i = 0; i < colors.Length; i++)
        {
            r += colors[i].r;
            g += colors[i].g;
            b += colors[i].b;
        }

        var length = colors.Length;
        var avg = new Color(r / length, g / length, b / length);
        
        tcol.Add(t, avg);
        
        return avg;
    }

    /// <summary>
    /// Does nothing outside play mode. With newSeed false the current seed is reused, so the same
    /// terrain is redrawn with any changed settings.
    /// </summary>
    public void GenerateNew( bool newSeed)
    {
        if (!Application.isPlaying) return;
        if (newSeed)
        {
            seed = Mathf.RoundToInt(UnityEngine.Random.value * 1000);
            seed = UnityEngine.Random.value > 0.5 ? seed : -seed;
        }
        Generate();
    }

}
