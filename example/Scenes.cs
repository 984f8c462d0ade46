/*
 * Register fills the static fields and Resources with tiles, sprites, items, worlds, interaction
 * tiles, UI templates and network prefabs, then registers five scene builders with Engine. Each
 * builder creates its scene's GameObjects and wires their fields by hand. The builders read the
 * static fields, so Register has to run before any of them. Hub and Island both finish with
 * GameUI, which adds the game objects and interface they share. The helpers at the end create
 * objects, parent them, and set visibility or click handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using Fusion;
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

// The host's part of Unity: the assets and scenes the editor would hold, made in code, in build order.
public static class Scenes
{
    /// <summary>
    /// TileOf names these Water, Sand, Grass and Rock, and Hub uses those first letters as keys for
    /// its character map.
    /// </summary>
    static Tile water, sand, grass, rock;
    /// <summary>
    /// The travel buttons in GameUI capture these two world assets, and each game scene records one
    /// of them in SceneInformation.
    /// </summary>
    static WorldObj hub, island;
    /// <summary>
    /// Handed to each GameStarter through private fields by Set, because GameStarter does not
    /// expose them.
    /// </summary>
    static NetworkPrefabRef playerPrefab, gameManagerPrefab;
    /// <summary>
    /// Templates built once in Register and left without a parent. GameUI hands them to the
    /// inventory, pickup manager and leveling menu.
    /// </summary>
    static GameObject itemSlot, pickupSlot, statRow;

    /// <summary>
    /// Order matters inside Register: the stone item must exist before its pickup is built for the
    /// sand interaction tile, and the templates and prefabs must exist before any scene builder
    /// reads them.
    /// </summary>
    public static void Register()
    {
        water = TileOf("Water", new Color(0.2f, 0.4f, 0.9f));
        sand = TileOf("Sand", new Color(0.9f, 0.8f, 0.5f));
        grass = TileOf("Grass", new Color(0.3f, 0.7f, 0.2f));
        rock = TileOf("Rock", new Color(0.5f, 0.5f, 0.5f));
        // A fully transparent sprite, because its colour has alpha 0.
        Resources.Add("Empty", SpriteOf("Empty", new Color(0, 0, 0, 0)));
        // Item also stores each asset under Items/<name>. Wood gets category 0 and stone gets
        // category 1.
        var wood = Item("Wood", 0, "A piece of wood.", new Color(0.6f, 0.4f, 0.2f));
        var stone = Item("Stone", 1, "A hard grey stone.", new Color(0.6f, 0.6f, 0.6f));
        // SavePosition is false for Hub and true for Island.
        hub = World("Hub", false);
        island = World("Island", true);

        // This tilemap is stored in Resources on its own. It is separate from the tilemaps the Hub
        // and Island builders create.
        var map = new GameObject("Tilemap", typeof(Tilemap), typeof(TilemapRenderer));
        Resources.Add("Tilemap", map);
        // Has no item, so its Sprite child is left without a sprite.
        var item = Pickup("Item", null);
        Resources.Add("Item", item);
        var tree = new GameObject("Tree", typeof(Tree), typeof(NetworkObject), typeof(SpriteRenderer));
        tree.GetComponent<SpriteRenderer>().sprite = SpriteOf("Tree", new Color(0.1f, 0.5f, 0.1f));
        // Grass gets chance 0.05 with a tree, and sand gets 0.03 with a stone pickup. Each drop
        // table holds one drop, so DropTable.GetItem always returns that entity.
        InteractionTile("Grass", grass, 0.05f, tree.GetComponent<Tree>());
        InteractionTile("Sand", sand, 0.03f, Pickup("Stone", stone).GetComponent<ItemScript>());

        // The item slot template has an Icon image and an Amount text as children.
        itemSlot = Ui("ItemSlot", null, typeof(Image), typeof(ItemSlotScript));
        Ui("Icon", itemSlot, typeof(Image));
        Ui("Amount", itemSlot, typeof(TextMeshProUGUI));
        // The pickup slot starts fully transparent. Its CanvasGroup, icon and text are linked to
        // the script by hand.
        pickupSlot = Ui("PickupSlot", null, typeof(ItemPickupSlot));
        var ps = pickupSlot.GetComponent<ItemPickupSlot>();
        ps.group = pickupSlot.AddComponent<CanvasGroup>();
        ps.group.alpha = 0;
        ps.itemSprite = Ui("Icon", pickupSlot, typeof(Image)).GetComponent<Image>();
        ps.text = Text(pickupSlot, "Text", "");
        // The stat row template has a text, a Plus button and a Minus button. No click listeners
        // are attached here.
        statRow = Ui("StatRow", null);
        Text(statRow, "Text", "");
        Ui("Plus", statRow, typeof(Button));
        Ui("Minus", statRow, typeof(Button));
        // The player prefab comes from Player(). The game manager prefab is a bare object holding
        // GameManager and NetworkObject.
        playerPrefab = new NetworkPrefabRef { Prefab = Player() };
        gameManagerPrefab = new NetworkPrefabRef { Prefab = new GameObject("GameManager", typeof(GameManager), typeof(NetworkObject)).GetComponent<NetworkObject>() };

        // Each scene name is paired with the method that builds its objects.
        Engine.AddScene("Loading", Loading);
        Engine.AddScene("Menu", Menu);
        Engine.AddScene("WorldLoading", WorldLoading);
        Engine.AddScene("Hub", Hub);
        Engine.AddScene("Island", Island);
    }

    /// <summary>
    /// The loading overlay starts transparent and is set to continue to Menu. This scene also holds
    /// the CantDoThat notice, whose Notice group starts hidden.
    /// </summary>
    static void Loading()
    {
        var root = Ui("Loading", null, typeof(CanvasGroup), typeof(LoadingManager));
        var lm = root.GetComponent<LoadingManager>();
        lm.group = root.GetComponent<CanvasGroup>();
        lm.group.alpha = 0;
        lm.text = Text(root, "Status", "");
        lm.loadAfter = "Menu";
        var cant = Ui("CantDoThat", null, typeof(CantDoThat));
        Text(Group(cant, "Notice", false), "NoticeText", "");
    }

    static void Menu()
    {
        var root = Ui("Menu", null, typeof(MenuManager), typeof(MenuOpener));
        var main = Group(root, "Main", true);
        var worlds = Group(root, "Worlds", false);
        // MenuManager and MenuOpener receive this same list instance. Main starts visible and
        // Worlds starts hidden, so both components switch among one set of groups.
        var menus = new List<CanvasGroup> { main.GetComponent<CanvasGroup>(), worlds.GetComponent<CanvasGroup>() };
        var manager = root.GetComponent<MenuManager>();
        var opener = root.GetComponent<MenuOpener>();
        manager.Menus = menus;
        opener.Menus = menus;
        Button(main, "PlayOffline", manager.PlayOffline);
        Button(main, "PlayOnline", manager.PlayOnline);
        // ShowWorlds switches menus through the manager, and Back switches through the opener.
        Button(main, "ShowWorlds", () => manager.OpenMenu("Worlds"));
        // The preview gets the same layers, water tile and biome settings as Island's generator,
        // with biome detail 12. Its texture starts at 1x1.
        var preview = Ui("Preview", worlds, typeof(RawImage), typeof(PreviewGenerator)).GetComponent<PreviewGenerator>();
        preview.tex = new Texture2D(1, 1);
        preview.tileLayers = Layers();
        preview.waterTile = water;
        preview.biomeHeights = Biomes();
        preview.biomeDetail = 12;
        Button(worlds, "NewSeed", () => preview.GenerateNew(true));
        Button(worlds, "Back", () => opener.OpenMenu("Main"));
    }

    static void WorldLoading()
    {
        var root = Ui("WorldLoading", null, typeof(CanvasGroup), typeof(WorldLoadingManager));
        var wl = root.GetComponent<WorldLoadingManager>();
        wl.group = root.GetComponent<CanvasGroup>();
        wl.text = Text(root, "Status", "");
    }

    /// <summary>
    /// Builds the Hub scene: a hand-drawn tilemap, a tile corrector, the primary portal, a fence,
    /// an ease tester and the shared game UI.
    /// </summary>
    static void Hub()
    {
        var world = new GameObject("World", typeof(TileCorrector));
        var grid = Child("Grid", world, typeof(Grid));
        // Cells are half a unit wide. The tilemap below is a child of this grid.
        grid.GetComponent<Grid>().cellSize = new Vector3(0.5f, 0.5f, 1);
        var map = Child("Tilemap", grid, typeof(Tilemap), typeof(TilemapRenderer), typeof(BaseTilemap)).GetComponent<Tilemap>();
        string[] rows = { "WWWWWWWWWWWWWWWW", "WSSSSSSSSSSSSSSW", "WSGGGGGGGGGGGGSW", "WSGGGRRGGGGGGGSW", "WSGGGRRGGGGGGGSW",
            "WSGGGGGGGGGGGGSW", "WSGGGGGGGGGGGGSW", "WSSSSSSSSSSSSSSW", "WWWWWWWWWWWWWWWW" };
        // The tiles are keyed by the first letter of their name. Two tiles sharing a first letter
        // would make ToDictionary throw. A letter in rows with no matching tile would throw at the
        // lookup.
        var tiles = new[] { water, sand, grass, rock }.ToDictionary(t => t.name[0]);
        for (int y = 0; y < rows.Length; y++)
            for (int x = 0; x < rows[y].Length; x++)
                map.SetTile(new Vector3Int(x - 8, rows.Length - 5 - y, 0), tiles[rows[y][x]]);
        var tc = world.GetComponent<TileCorrector>();
        tc.waterTile = water;
        // The Hub corrector gets only one Ground layer, at place 0.5. Generated worlds use the
        // three layers from Layers() instead.
        tc.tileLayers = new List<GeneratedTiles> { Layer("Ground", 1, 0.5f, ("Beach", sand), ("Meadow", grass)) };
        // The portal at (1, 0.5) becomes the hub's primary portal.
        var portal = Portal(new Vector2(1, 0.5f));
        new GameObject("HubManager", typeof(HubManager)).GetComponent<HubManager>().primaryPortal = portal;
        var fence = new GameObject("Fence");
        Child("FenceLine", fence, typeof(LineRenderer), typeof(LineSetter));
        // Places four posts at x -3, -2, -1 and 0 along y -1.5, next to FenceLine.
        for (int i = 0; i < 4; i++) Child("Post", fence).transform.position = new Vector2(-3 + i, -1.5f);
        var ease = new GameObject("EaseTester", typeof(LineRenderer), typeof(EaseTester)).GetComponent<EaseTester>();
        ease.lr = ease.GetComponent<LineRenderer>();
        GameUI(hub);
    }

    /// <summary>
    /// Builds the Island scene: a TileGenerator root holding the grid and tilemap, a pathfinding
    /// object and the environment. The generator is set to size 100 with its noise settings and a
    /// portal at the origin.
    /// </summary>
    static void Island()
    {
        var root = new GameObject("TileGenerator", typeof(TileGenerator));
        var grid = Child("Grid", root, typeof(Grid));
        grid.GetComponent<Grid>().cellSize = new Vector3(0.5f, 0.5f, 1);
        Child("Tilemap", grid, typeof(Tilemap), typeof(TilemapRenderer), typeof(BaseTilemap));
        Child("AstarPath", root, typeof(AstarPath));
        var env = Child("Environment", root, typeof(EnvironmentManager));
        // Places two bushes near the origin and one rock far out at x 45. Each of them gets an
        // EntityDisabler.
        foreach (var (name, pos) in new[] { ("Bush", new Vector2(2, 1)), ("Bush", new Vector2(-3, 2)), ("FarRock", new Vector2(45, 0)) })
        {
            var e = Child(name, env, typeof(EntityDisabler), typeof(SpriteRenderer));
            e.transform.position = pos;
            // Bushes borrow the grass tile's sprite, and the rock borrows the rock tile's sprite.
            e.GetComponent<SpriteRenderer>().sprite = (name == "Bush" ? grass : rock).sprite;
        }
        var tg = root.GetComponent<TileGenerator>();
        tg.size = 100;
        tg.detail = 12;
        tg.tileLayers = Layers();
        tg.waterTile = water;
        tg.portal = Portal(Vector2.zero);
        tg.biomeHeights = Biomes();
        tg.biomeDetail = 12;
        tg.voronoiFreq = 1;
        tg.voronoiDispl = 1;
        tg.billowFreq = 0.5f;
        tg.billowIacur = 2;
        tg.billowPersist = 0.5f;
        tg.billowOctaves = 3;
        GameUI(island);
    }

    /// <summary>
    /// Adds the objects and interface shared by Hub and Island. It records the world, configures
    /// the GameStarter, and adds a camera. It builds the Inventory, VoidPortalMenu, Map and Death
    /// groups, which start hidden. It also adds the XP display, pickup list, health bar and FPS
    /// text.
    /// </summary>
    static void GameUI(WorldObj world)
    {
        new GameObject("SceneInformation", typeof(SceneInformation)).GetComponent<SceneInformation>().world = world;
        var starter = new GameObject("GameStarter", typeof(GameStarter)).GetComponent<GameStarter>();
        // The fields are private, so they are set by reflection. If a field is renamed, GetField
        // returns null and SetValue then throws NullReferenceException.
        Set(starter, "networkPlayerPrefab", playerPrefab);
        Set(starter, "networkGameManager", gameManagerPrefab);
        new GameObject("Main Camera", typeof(Camera));
        var canvas = Ui("Canvas", null);

        // Group already adds the CanvasGroup. The script is added afterwards and pointed at that
        // CanvasGroup.
        var inv = Group(canvas, "Inventory", false).AddComponent<InventoryScript>();
        inv.group = inv.GetComponent<CanvasGroup>();
        inv.itemSlot = itemSlot;
        inv.slotParent = Ui("Slots", inv.gameObject).transform;
        inv.info = Group(inv.gameObject, "Info", false).AddComponent<InfoPanelScript>();
        inv.info.title = Text(inv.info.gameObject, "Title", "");
        inv.info.desc = Text(inv.info.gameObject, "Description", "");

        var xp = Ui("XP", canvas, typeof(XPDisplay)).GetComponent<XPDisplay>();
        xp.text = Text(xp.gameObject, "XPText", "");
        xp.additionGroup = Group(xp.gameObject, "XPAdd", false).GetComponent<CanvasGroup>();
        xp.additionText = Text(xp.additionGroup.gameObject, "XPAddText", "");
        // The pickup slot template from Register becomes the manager's default slot.
        Ui("Pickups", canvas, typeof(ItemPickupManager)).GetComponent<ItemPickupManager>().defaultSlot = pickupSlot.GetComponent<ItemPickupSlot>();

        var vpm = Group(canvas, "VoidPortalMenu", false).AddComponent<VoidPortalMenu>();
        vpm.group = vpm.GetComponent<CanvasGroup>();
        var v = vpm.gameObject;
        var levels = Group(v, "Levels", false).AddComponent<LevelingMenu>();
        levels.defaultStat = statRow;
        levels.statParent = Ui("Stats", levels.gameObject).transform;
        levels.levelText = Text(levels.gameObject, "LevelText", "");
        levels.xpText = Text(levels.gameObject, "CostText", "");
        Button(levels.gameObject, "Apply", levels.Apply);
        var travel = Group(v, "Travel", false).AddComponent<TravelMenu>();
        travel.currentWorld = Text(travel.gameObject, "CurrentWorld", "");
        Button(travel.gameObject, "ToHub", () => travel.TravelTo(hub));
        Button(travel.gameObject, "ToIsland", () => travel.TravelTo(island));
        // The menus are listed in the order Levels, Upgrades, Quests, Travel. Upgrades and Quests
        // are plain hidden groups with no script.
        vpm.menus = new[] { levels.gameObject, Group(v, "Upgrades", false), Group(v, "Quests", false), travel.gameObject }
            .Select(g => g.GetComponent<CanvasGroup>()).ToList();
        Button(v, "Levels", vpm.Levels);
        Button(v, "Upgrade", vpm.Upgrade);
        Button(v, "Quest", vpm.Quest);
        Button(v, "Travel", vpm.Travel);
        Button(v, "Continue", vpm.Continue);
        Button(v, "Quit", vpm.QuitButton);

        Group(canvas, "Map", false).AddComponent<MapManager>();
        var bar = Ui("HealthBar", canvas, typeof(HealthBarScript)).GetComponent<HealthBarScript>();
        bar.isPlayer = true;
        bar.slider = Ui("HP", bar.gameObject, typeof(Slider)).GetComponent<Slider>();
        bar.smoothSlider = Ui("Smooth", bar.gameObject, typeof(Slider)).GetComponent<Slider>();
        // The Fill image sits under the smooth slider and is linked as sslImage.
        bar.sslImage = Ui("Fill", bar.smoothSlider.gameObject, typeof(Image)).GetComponent<Image>();
        // Maps the status names Normal, Burn and Freeze to the colours used by the health bar.
        bar.cnames = new[] { ("Normal", Color.white), ("Burn", new Color(1, 0.4f, 0)), ("Freeze", new Color(0.4f, 0.8f, 1)) }
            .Select(c => new HealthBarScript.ColorName { name = c.Item1, color = c.Item2 }).ToList();
        var death = Group(canvas, "Death", false).AddComponent<DeathEffectManager>();
        death.text = Text(death.gameObject, "DeathText", "You died");
        // The FPS text is created disabled.
        Ui("FPS", canvas, typeof(TextMeshProUGUI), typeof(FPSText)).GetComponent<TextMeshProUGUI>().enabled = false;
    }

    /// <summary>
    /// Builds the networked player prefab: visuals, state, health, a name label, and a hand with a
    /// virtual camera and a cursor.
    /// </summary>
    static NetworkObject Player()
    {
        var p = new GameObject("Player", typeof(Player), typeof(NetworkObject), typeof(NetworkTransform), typeof(PlayerMovement), typeof(PlayerInteraction), typeof(Collider2D));
        Child("Visuals", p, typeof(PlayerVisuals), typeof(Animator), typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = SpriteOf("Player", new Color(0.9f, 0.3f, 0.3f));
        Child("State", p, typeof(PlayerStateManager));
        Child("Health", p, typeof(PlayerHealth));
        var namer = Child("Name", p, typeof(PlayerNamer), typeof(TextMeshProUGUI)).GetComponent<PlayerNamer>();
        namer.text = namer.GetComponent<TextMeshProUGUI>();
        var hand = Child("Hand", p, typeof(PlayerHand)).GetComponent<PlayerHand>();
        Child("HandItem", hand.gameObject, typeof(NetworkGameobject), typeof(SpriteRenderer), typeof(Animator)).GetComponent<SpriteRenderer>().sprite = SpriteOf("Hand", new Color(0.9f, 0.7f, 0.6f));
        hand.vcam = Child("VirtualCamera", hand.gameObject, typeof(CinemachineVirtualCamera)).GetComponent<CinemachineVirtualCamera>();
        // Sets the player camera's orthographic size to 6.
        hand.vcam.m_Lens.OrthographicSize = 6;
        hand.TmousePos = Child("MousePos", p, typeof(SpriteRenderer)).transform;
        hand.TmousePos.GetComponent<SpriteRenderer>().sprite = SpriteOf("Cursor", Color.white);
        var player = p.GetComponent<Player>();
        player.Namer = namer;
        player.DestroyIfNetObjIsntMine = new List<GameObject> { hand.vcam.gameObject };
        return p.GetComponent<NetworkObject>();
    }

    /// <summary>
    /// Water sits at place 0 for any biome. Ground sits at 0.45, split into Beach sand and Meadow
    /// grass. Hills sit at 0.75 with rock.
    /// </summary>
    static List<GeneratedTiles> Layers() => new List<GeneratedTiles>
    {
        Layer("Water", 0, 0, ("Any", water)),
        Layer("Ground", 1, 0.45f, ("Beach", sand), ("Meadow", grass)),
        Layer("Hills", 2, 0.75f, ("Any", rock)),
    };

    /// <summary>
    /// Sets Beach at height 0.35 and Meadow at height 0.65.
    /// </summary>
    static BiomeHeights Biomes() => new BiomeHeights { biomes = new List<Biome> { new Biome { name = "Beach", height = 0.35f }, new Biome { name = "Meadow", height = 0.65f } } };

    /// <summary>
    /// Turns each (biome, tile) pair into a BiomeTiles with a one-drop table, so that biome always
    /// yields that tile.
    /// </summary>
    static GeneratedTiles Layer(string name, int layer, float place, params (string biome, Tile tile)[] biomes) => new GeneratedTiles
    {
        name = name, layer = layer, place = place,
        biome = biomes.Select(b => new BiomeTiles { biome = b.biome, table = new DropTable<Tile> { items = { new DropTable<Tile>.Drop { item = b.tile } } } }).ToList(),
    };

    static VoidPortalScript Portal(Vector2 pos)
    {
        var portal = new GameObject("Portal", typeof(VoidPortalScript), typeof(SpriteRenderer));
        portal.GetComponent<SpriteRenderer>().sprite = SpriteOf("Portal", new Color(0.5f, 0.1f, 0.7f));
        portal.transform.position = pos;
        return portal.GetComponent<VoidPortalScript>();
    }

    /// <summary>
    /// Sets the amount to 1. A null item leaves the Sprite child with a null sprite through
    /// item?.sprite.
    /// </summary>
    static GameObject Pickup(string name, ItemObj item)
    {
        var g = new GameObject(name, typeof(ItemScript), typeof(NetworkObject), typeof(Rigidbody2D), typeof(Collider2D));
        var script = g.GetComponent<ItemScript>();
        script.item = item;
        script.amount = 1;
        Child("Sprite", g, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = item?.sprite;
        return g;
    }

    /// <summary>
    /// Stores the tile under InteractionTiles/&lt;name&gt;, with entity spawning turned on.
    /// </summary>
    static void InteractionTile(string name, Tile tile, float chance, Entity spawn)
    {
        var it = new InteractionTile { name = name, canSpawnEntities = true, chance = chance };
        it.tiles.Add(tile);
        it.spawns.items.Add(new DropTable<Entity>.Drop { item = spawn });
        Resources.Add("InteractionTiles/" + name, it);
    }

    static ItemObj Item(string name, int category, string description, Color color)
    {
        var item = new ItemObj { name = name, category = category, description = description, sprite = SpriteOf(name, color) };
        Resources.Add("Items/" + name, item);
        return item;
    }

    static WorldObj World(string name, bool savePosition)
    {
        var world = new WorldObj { name = name, Scene = name, SavePosition = savePosition };
        Resources.Add("Worlds/" + name, world);
        return world;
    }

    static Tile TileOf(string name, Color color) => new Tile { name = name, sprite = SpriteOf(name, color) };

    /// <summary>
    /// Fills a 2x2 texture with one colour. The index i from 0 to 3 maps to (0,0), (1,0), (0,1) and
    /// (1,1).
    /// </summary>
    static Sprite SpriteOf(string name, Color color)
    {
        var tex = new Texture2D(2, 2);
        for (int i = 0; i < 4; i++) tex.SetPixel(i % 2, i / 2, color);
        return new Sprite { name = name, texture = tex };
    }

    /// <summary>
    /// Unlike Ui, Child requires a non-null parent.
    /// </summary>
    static GameObject Child(string name, GameObject parent, params Type[] types)
    {
        var g = new GameObject(name, types);
        g.transform.parent = parent.transform;
        return g;
    }

    /// <summary>
    /// Always puts RectTransform first in the component list. A null parent leaves the object at
    /// the root.
    /// </summary>
    static GameObject Ui(string name, GameObject parent, params Type[] types)
    {
        var g = new GameObject(name, types.Prepend(typeof(RectTransform)).ToArray());
        if (parent != null) g.transform.parent = parent.transform;
        return g;
    }

    /// <summary>
    /// Hidden groups also stop input, because interactable and blocksRaycasts follow visible along
    /// with alpha.
    /// </summary>
    static GameObject Group(GameObject parent, string name, bool visible)
    {
        var g = Ui(name, parent, typeof(CanvasGroup));
        var group = g.GetComponent<CanvasGroup>();
        group.alpha = visible ? 1 : 0;
        group.interactable = group.blocksRaycasts = visible;
        return g;
    }

    static TextMeshProUGUI Text(GameObject parent, string name, string text)
    {
        var t = Ui(name, parent, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Wraps the Action in a lambda, so onClick is invoked only when the button is clicked.
    /// </summary>
    static void Button(GameObject parent, string name, Action onClick) =>
        Ui(name, parent, typeof(Button)).GetComponent<Button>().onClick.AddListener(() => onClick());

    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(target, value);
}
