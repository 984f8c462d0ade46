/*
 * Starts offline from a save whose world is Island and checks world generation: the loading
 * messages, an empty border, tiles on their layers, spawn points near the centre, the pathfinding
 * grid, and whether regenerating keeps the seed. Other tests cover both noise types, entity
 * spawning through the Fusion runner, distance culling, hub tile layers, the menu preview image,
 * and the helpers for nearest layer, biome tables and weighted drops. Island runs the given
 * commands after PlayOffline, or waits 3 s when given none, so most tests begin on a finished
 * island.
 */
using System.Collections.Generic;
using System.Linq;
using Fusion;
using Pathfinding;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

public class IslandTests
{
    static Play Island(params string[] until)
    {
        var play = new Play(offline: true, save: "{\"world\":\"Island\"}");
        play.Do("wait 1.5", "click PlayOffline");
        play.Do(until.Length > 0 ? until : new[] { "wait 3" });
        return play;
    }

    static Tilemap Map => BaseTilemap.Instance.GetMap();
    /// <summary>
    /// A size-by-size square centred on the origin. Size 100 covers x and y from -50 to 49.
    /// </summary>
    static IEnumerable<Vector3Int> Cells(int size) =>
        from y in Enumerable.Range(-size / 2, size) from x in Enumerable.Range(-size / 2, size) select new Vector3Int(x, y, 0);

    [Fact]
    public void GenerationMakesAnIslandOnItsLayersFromASeedSetOnce()
    {
        // The 0.4 s wait catches the first loading message, and the entity message follows 0.1 s
        // later.
        var play = Island("wait 0.4");
        Assert.Contains("Generating world...", play.Do("show WorldLoading"));
        Assert.Contains("Generating entities...", play.Do("wait 0.1", "show WorldLoading"));
        Assert.Equal("scenes: DontDestroyOnLoad, Island", play.Do("wait 3", "show").Split('\n')[0]);
        var gen = TileGenerator.Instance;
        // The -50 and 49 bounds are the outer ring only when gen.size is 100.
        var edge = Cells(gen.size).Where(c => c.x == -50 || c.y == -50 || c.x == 49 || c.y == 49);
        Assert.All(edge, c => Assert.Null(Map.GetTile(c)));
        // Each placed tile must also sit on the Hills layer if it is the first item of layer 2's
        // first biome table, and on the Ground layer otherwise.
        foreach (var c in Cells(gen.size).Where(c => Map.GetTile(c) != null))
            Assert.Equal(Map.GetTile(c), gen.tilemapLayers[Map.GetTile(c) == gen.tileLayers[2].biome[0].table.items[0].item ? "Hills" : "Ground"].GetTile(c));
        foreach (var t in new[] { gen.portal.transform, Player.Instance.transform })
        {
            Assert.NotNull(Map.GetTile(Map.WorldToCell(t.position)));
            Assert.True(((Vector2)t.position).magnitude < 10);
        }
        var grid = (GridGraph)gen.GetComponentInChildren<AstarPath>().graphs[0];
        // A 2x2 grid with node size 0.5 has 4 nodes after a scan.
        Assert.Equal((2, 2, 0.5f, 4), (grid.width, grid.depth, grid.nodeSize, grid.nodes.Length));
        var seed = GameManager.Instance.Seed;
        var map = play.Do("map");
        // GenerateNew(false) redraws the same map and keeps the seed, while GenerateNew(true)
        // gives a different map.
        Assert.Equal(map, play.Do("send TileGenerator GenerateNew false", "map"));
        Assert.Equal(seed, GameManager.Instance.Seed);
        Assert.NotEqual(map, play.Do("send TileGenerator GenerateNew true", "map"));
    }

    [Theory]
    [InlineData(TileGenerator.NoiseType.Voronoi)]
    [InlineData(TileGenerator.NoiseType.Billow)]
    public void EachNoiseTypeGivesLandAndWater(TileGenerator.NoiseType noise)
    {
        Island();
        TileGenerator.Instance.noiseType = noise;
        TileGenerator.Instance.GenerateNew(false);
        var land = Cells(100).Count(c => Map.GetTile(c) != null);
        // Land must cover at least 100 of the 10000 cells and leave at least 1000 as water.
        Assert.InRange(land, 100, 100 * 100 - 1000);
    }

    [Fact]
    public void EntitiesSpawnOnTheirTilesThroughTheRunnerOnlyOncePerSession()
    {
        Island();
        var spawned = TileGenerator.Instance.generatedEntities;
        Assert.Contains(spawned, e => e is Tree);
        Assert.Contains(spawned, e => e is ItemScript);
        foreach (var e in spawned)
        {
            // Doubling the position turns a world position into a cell, which assumes half-unit
            // cells. Trees must stand on Grass and items on Sand.
            var cell = new Vector3Int((int)(e.transform.position.x * 2), (int)(e.transform.position.y * 2), 0);
            Assert.Equal(e is Tree ? "Grass" : "Sand", Map.GetTile(cell).name);
            Assert.Equal(GameStarter.Instance.runner, e.Runner);
        }
        // Regenerating in the same session spawns no new trees, and one frame later none remain.
        TileGenerator.Instance.GenerateNew(false);
        Engine.Frame();
        Assert.Empty(Object.FindObjectsOfType<Tree>());
    }

    [Fact]
    public void FarEntitiesAreCulledAndComeBackWhenNear()
    {
        var play = Island();
        Assert.DoesNotContain("FarRock", play.Do("show Environment"));
        Object.Destroy(GameObject.FindObjectsOfType<EntityDisabler>().First(e => e.name == "Bush"));
        // After the Bush disabler is destroyed and the player moves to (40, 0), FarRock shows, and
        // one EntityDisabler is left.
        Player.Instance.transform.position = new Vector2(40, 0);
        Assert.Contains("FarRock", play.Do("wait 1", "show Environment"));
        Assert.Single(Object.FindObjectsOfType<EntityDisabler>());
    }

    [Fact]
    public void HubTilesGoToTheirLayersAndTheBaseMapIsHidden()
    {
        var play = new Play(offline: true);
        var shown = play.Do("wait 1.5", "click PlayOffline", "wait 0.1", "show World");
        // The hub's base map is 16x9 and hidden, and tiles without a layer go to a map named after
        // that label.
        Assert.Contains("Tilemap: tilemap 16x9 (hidden)", shown);
        Assert.Contains("Bottom (/Tiles with no layer): tilemap 2x2", shown);
        Assert.Contains("Ground: tilemap 14x7", shown);
        var ground = play.Do("map Ground");
        // No tile whose name starts with 'W' may appear on these two maps.
        Assert.DoesNotContain("W", ground + play.Do("map Bottom (/Tiles with no layer)"));
        Assert.Contains("SGGG..GGGGGGGS", ground);
    }

    [Fact]
    public void MenuPreviewDrawsAnIslandOutlinedInBlackAndNewSeedRedraws()
    {
        var play = new Play(offline: true);
        var preview = play.Do("wait 1.5", "click ShowWorlds", "map Preview");
        // The preview prints 60 rows. It must start with background pixels and contain both black
        // outline pixels and other colours.
        Assert.Equal(60, preview.Trim().Split('\n').Length);
        Assert.True(preview.Contains('#') && preview.Contains('o') && preview.StartsWith("....."));
        Assert.NotEqual(preview, play.Do("click NewSeed", "map Preview"));
    }

    [Fact]
    public void ClosestLayerBiomeTablesAndWeightedDrops()
    {
        var layers = new[] { 0f, 0.45f, 0.75f }.Select(p => new GeneratedTiles { place = p }).ToList();
        // 0.5 is 0.05 from 0.45, and 0.745 is only 0.005 from 0.75.
        Assert.Equal(0.45f, layers.GetClosest(0.5f).place);
        Assert.Equal(0.75f, layers.GetClosest(0.745f).place);
        Tile a = new Tile(), b = new Tile();
        var heights = new BiomeHeights { biomes = new List<Biome> { new Biome { name = "A", height = 0.2f }, new Biome { name = "B", height = 0.8f } } };
        // The biome entries are listed in the opposite order from the heights, so the match is
        // made by name. Height 0.3 picks A and 0.7 picks B.
        var layer = new GeneratedTiles { biome = { new BiomeTiles { biome = "B", table = Table((b, 1)) }, new BiomeTiles { biome = "A", table = Table((a, 1)) } } };
        Assert.Equal(a, layer.GetTiles(0.3f, heights).GetItem());
        Assert.Equal(b, layer.GetTiles(0.7f, heights).GetItem());
        var table = Table((a, 1), (b, 3));
        // Weights of 1 and 3 should give b in about 3000 of 4000 draws, and the test allows 2800
        // to 3200.
        int bs = Enumerable.Range(0, 4000).Count(_ => table.GetItem() == b);
        Assert.InRange(bs, 2800, 3200);
        Assert.Null(new DropTable<Tile>().GetItem());
    }

    static DropTable<Tile> Table(params (Tile tile, float weight)[] drops)
    {
        var t = new DropTable<Tile>();
        foreach (var d in drops) t.items.Add(new DropTable<Tile>.Drop { item = d.tile, weight = d.weight });
        return t;
    }
}
