/*
 * Drives the mining terrain, block settings, zones, level manager, triggers and level designer
 * through short scenes, then checks their state, events and saved values. Most tests share
 * BuildTerrain, which lays four blocks in a row at z = 1, and Strike, which stands the miner in
 * front of one column and fires its mining animation event. Static events are subscribed inside
 * try blocks and removed in finally, since static handlers outlive each scene. Tests that check
 * persistence reset the host on its current data path, rebuild and play again, so the second run
 * sees what the first one saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AdventureMiner;
using Example;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TerrainAndZoneTests : SceneTest
    {
        /// <summary>
        /// BuildTerrain fills these fields, and calling it again replaces them with the new scene's
        /// objects.
        /// </summary>
        OreTable table;
        MiningTerrain terrain;
        MiningBlockSettings settings;
        MiningBlock[] blocks;

        /// <summary>A row of four blocks at z = 1 (stone, gold, gold, stone at x = 0..3) listed by the block settings, with their prefabs in the ore table.</summary>
        void BuildTerrain(Transform zone = null)
        {
            // The table's prefab list is replaced with exactly two prefabs, Stone at index 0 and
            // Gold at index 1, and the dropdown values in the settings test rely on that order.
            table = MinerScene.OreTable();
            MinerScene.Pool(table);
            table.miningBlocks = new List<MiningBlock>
            {
                Host.Prefab(MinerScene.Block(table, "Stone", Vector3.zero).gameObject).GetComponent<MiningBlock>(),
                Host.Prefab(MinerScene.Block(table, "Gold", Vector3.zero).gameObject).GetComponent<MiningBlock>(),
            };
            var terrainObject = Make("Terrain", zone);
            terrain = terrainObject.AddComponent<MiningTerrain>();
            var diagram = Make("Diagram", terrainObject.transform).AddComponent<SpriteRenderer>();
            // A 2 by 1 texture with one white pixel becomes the terrain's diagram sprite.
            var texture = new Texture2D(2, 1);
            texture.SetPixel(0, 0, Color.white);
            diagram.sprite = Sprite.Create(texture, new Rect(0, 0, 2, 1), Vector2.zero);
            Host.Set(terrain, "diagram", diagram);
            Host.Set(terrain, "oreTable", table);
            Host.Set(terrain, "blocksContainer", Make("Blocks", terrainObject.transform).transform);
            // Select's index gives x, so the blocks sit at (0, 0, 1) through (3, 0, 1) in the
            // order Stone, Gold, Gold, Stone.
            blocks = new[] { "Stone", "Gold", "Gold", "Stone" }.Select((ore, x) => MinerScene.Block(table, ore, new Vector3(x, 0, 1))).ToArray();
            // All four blocks go into one saving row (row 1), each with its world position and
            // object.
            var row = new RowToSavingText(1);
            foreach (var block in blocks)
                row.blockStates.Add(new BlockState { worldPosition = block.transform.position, blockObj = block });
            Host.Set(terrain, "savingTexts", new List<RowToSavingText> { row });
            // The settings list the same four scene blocks and the two prefabs, and its dropdowns
            // and message text are bare components, so the tests can drive the selection by hand.
            settings = Make("BlockSettings").AddComponent<MiningBlockSettings>();
            Host.Set(settings, "miningblocks", blocks.ToList());
            Host.Set(settings, "blocksPrefabs", table.miningBlocks.ToArray());
            Host.Set(settings, "targetBlockDropdown", Make("Target").AddComponent<TMP_Dropdown>());
            Host.Set(settings, "newBlockDropdown", Make("New").AddComponent<TMP_Dropdown>());
            Host.Set(settings, "blockChangedText", Make("Changed").AddComponent<TextMeshProUGUI>());
        }

        /// <summary>The miner, facing +z at x, strikes through its animation event until nothing breaks.</summary>
        static void Strike(Miner miner, float x, int strikes)
        {
            // At z = -1 the miner stands two units in front of the row at z = 1, and the
            // two-second run lets the scene update with it there before any strike.
            miner.transform.position = new Vector3(x, 0, -1);
            Host.Run(2f);
            // Host.Step runs after each Mine call, so each strike gets one update to take effect.
            for (int i = 0; i < strikes; i++, Host.Step())
                miner.GetComponentInChildren<MinerAnimationEvents>().Mine();
        }

        [Fact]
        public void TheTerrainSavesItsStandingBlocksAndLoadsThemInPlaceOnTheNextStart()
        {
            BuildTerrain();
            var miner = MinerScene.Miner(new Vector3(0, 0, -1));
            Host.Play();
            Host.Step();
            // After one step the terrain lists exactly the four built blocks, and each block
            // points back at the terrain.
            Assert.Equal(blocks, terrain.MiningBlocks);
            Assert.Same(terrain, blocks[0].MiningTerrain);
            // Two strikes are expected to break the stone at x = 0 and three the gold at x = 1, as
            // the next asserts check.
            Strike(miner, 0, 2);
            Strike(miner, 1, 3);
            Assert.False(blocks[0]);
            Assert.False(blocks[1]);
            // After two saves the first standing gold block must be named exactly "Gold|" plus its
            // index in Blocks, so a repeated save leaves the name the same.
            terrain.SaveTXT();
            terrain.SaveTXT();
            Assert.Equal("Gold|" + terrain.Blocks.IndexOf(blocks[2]), blocks[2].name);

            // Reset keeps the data path, so the rebuilt scene loads the save written above.
            Host.Reset(Host.DataPath);
            BuildTerrain();
            miner = MinerScene.Miner(new Vector3(0, 0, -1));
            Host.Play();
            Host.Step();
            var loaded = terrain.MiningBlocks.ToList();
            // Only the two blocks left standing at x = 2 and x = 3 come back, in their saved
            // places, and all four freshly built blocks are gone.
            Assert.Equal(new[] { "Gold", "Stone" }, loaded.Select(block => block.OreName));
            Assert.Equal(new[] { new Vector3(2, 0, 1), new Vector3(3, 0, 1) }, loaded.Select(block => block.transform.position));
            Assert.All(blocks, block => Assert.False(block));
            // One strike on the loaded gold at x = 2 must raise its CurrentState above zero, so
            // loaded blocks can still be mined.
            Strike(miner, 2, 1);
            Assert.True(loaded[0].CurrentState > 0f);
        }

        [Fact]
        public void BlockSettingsReplaceTheTargetBlockAndRefuseNoneOrTheSame()
        {
            BuildTerrain();
            var text = (TextMeshProUGUI)Host.Get(settings, "blockChangedText");
            Host.Play();
            Host.Step();

            // With nothing chosen yet, ChangeBlocks only reports the missing target.
            settings.ChangeBlocks();
            Assert.Equal("There is no block selected to be changed!", text.text);
            // The target dropdown is at value 0, which selects blocks[0], so setting newBlock to
            // that same block brings up the sameness message.
            settings.HandleTargetBlockDropdownChange();
            Host.Set(settings, "newBlock", blocks[0]);
            settings.ChangeBlocks();
            Assert.Equal("Both blocks are the same!", text.text);

            ((TMP_Dropdown)Host.Get(settings, "newBlockDropdown")).value = 1;
            // Value 1 picks the Gold prefab, the second entry of blocksPrefabs.
            settings.HandleNewBlockDropdownChange();
            settings.ChangeBlocks();
            Assert.False(blocks[0]);
            var replacement = settings.MiningBlocks[0];
            Assert.Equal("Gold", replacement.OreName);
            Assert.Equal(new Vector3(0, 0, 1), replacement.transform.position);
            // The replacement takes the old stone's place at (0, 0, 1) in the settings list, while
            // the terrain's Blocks list drops the stone and gains the replacement at its end.
            Assert.Equal(blocks.Skip(1).Append(replacement), terrain.Blocks);
        }

        [Fact]
        public void LevelManagerRestoresTheSavedZoneAndThePortalTakesThePlayerIntoTheNext()
        {
            Zone first = null, second = null;
            void Build()
            {
                // Build runs once for each play, so both runs get the same miner, HUD, two zones,
                // level manager and portal, and first and second are reassigned each time.
                var miner = MinerScene.Miner(new Vector3(0, 0, -20));
                // A child tagged Miner with a collider gives the miner a body to meet the portal's
                // trigger at (0, 0, 10).
                var body = Make("Body", miner.transform);
                body.tag = "Miner";
                body.AddComponent<BoxCollider>();
                var hud = Make("Hud").AddComponent<UIMinerHud>();
                Host.Set(hud, "barrelButton", Make("BarrelButton"));
                Host.Set(hud, "obeliskButton", Make("ObeliskButton"));
                first = Zone(0, new Vector3(0, 0, 0));
                second = Zone(1, new Vector3(0, 0, 30));
                Make("LevelManager").AddComponent<LevelManager>();
                var portal = Make("Portal");
                portal.transform.position = new Vector3(0, 0, 10);
                portal.AddComponent<BoxCollider>().isTrigger = true;
                portal.AddComponent<LevelPortal>();
            }
            Zone Zone(int id, Vector3 at)
            {
                var go = Make("Zone" + id);
                go.transform.position = at;
                go.AddComponent<BoxCollider>().isTrigger = true;
                var zone = go.AddComponent<Zone>();
                zone.id = id;
                // The spawn point is local to the zone, so zone 0 at the origin spawns the miner
                // at (0, 0, 5) and zone 1 at (0, 0, 30) spawns it at (0, 0, 35).
                zone.playerLocalSpawnPoint = new Vector3(0, 0, 5);
                Host.Set(zone, "lobby", Make("Lobby", go.transform).transform);
                return zone;
            }
            Build();
            int started = -1;
            // OnLevelStarted is static, so finally removes the handler even when an assert fails.
            Action<int> onStarted = zone => started = zone;
            LevelManager.OnLevelStarted += onStarted;
            try
            {
                Host.Play();
                Host.Step();
                // On a first start in the fresh data folder, the manager starts zone 0, shows only
                // that zone, spawns the miner there and points the quest manager at its lobby.
                Assert.Equal((0, 0), (started, LevelManager.CurrentZone));
                Assert.True(first.gameObject.activeSelf);
                Assert.False(second.gameObject.activeSelf);
                Assert.Equal(new Vector3(0, 0, 5), Miner.Instance.transform.position);
                Assert.Same(first.Lobby, QuestManager.Instance.Lobby);

                // Putting the miner on the portal at (0, 0, 10) and running a tenth of a second
                // moves the level on to zone 1.
                Miner.Instance.transform.position = new Vector3(0, 0, 10);
                Host.Run(0.1f);
                Assert.Equal(1, LevelManager.CurrentZone);
                Assert.False(first.gameObject.activeSelf);
                Assert.True(second.gameObject.activeSelf);
                Assert.Same(second, Miner.Instance.ZoneActive);
                Assert.Equal(new Vector3(0, 0, 35), Miner.Instance.transform.position);

                // After a reset on the same data path, the level manager restarts in zone 1 and
                // spawns the miner at (0, 0, 35), so the zone change was saved.
                Host.Reset(Host.DataPath);
                Build();
                Host.Play();
                Host.Step();
                Assert.Equal((1, 1), (started, LevelManager.CurrentZone));
                Assert.Equal(new Vector3(0, 0, 35), Miner.Instance.transform.position);
            }
            finally
            {
                LevelManager.OnLevelStarted -= onStarted;
            }
        }

        [Fact]
        public void AZoneDropsKeysAsItIsMinedAndCountsTheKeyAndFossilFoundAndSavesItsCompletion()
        {
            var zoneObject = Make("Zone");
            var zone = zoneObject.AddComponent<Zone>();
            zone.playerLocalSpawnPoint = new Vector3(0, 0, -1);
            Host.Set(zone, "lobby", Make("Lobby", zoneObject.transform).transform);
            // The shop starts inactive, and the first strike check expects it to be active after
            // mining begins.
            zone.buildings = new[] { Make("Shop", zoneObject.transform).AddComponent<Building>() };
            zone.buildings[0].gameObject.SetActive(false);
            var key = Host.Prefab(Make("Key"));
            key.AddComponent<BoxCollider>().isTrigger = true;
            key.AddComponent<Key>();
            Host.Set(zone, "keyPrefab", key);
            // There is one drop threshold, 50, and the test expects no key at 40 percent
            // completion and exactly one key once completion reaches 60.
            Host.Set(zone, "keyDropPercent", new[] { 50 });
            BuildTerrain(zoneObject.transform);
            var definition = ScriptableObject.CreateInstance<FossilDefinition>();
            definition.id = "F1";
            // MinerScene.Block builds onto the given fossil object at (4, 0, 1), and the result is
            // cast back to the fossil.
            var fossil = (CollectableFossil)MinerScene.Block(table, "Stone", new Vector3(4, 0, 1), Make("Fossil", zoneObject.transform).AddComponent<CollectableFossil>().gameObject);
            // Layer 10 is not the block layer, so the miner's mining mask below adds bit 10 to
            // reach the fossil and blocks[3].
            fossil.gameObject.layer = 10;
            Host.Set(fossil, "fossilDefinition", definition);
            Host.Set(fossil, "fossilVisual", Make("Visual", fossil.transform).transform);
            // Adding the fossil to the settings list makes five blocks, which is what
            // NumberOfBlocks must report.
            settings.MiningBlocks.Add(fossil);
            blocks[3].gameObject.layer = 10;
            Host.Set(blocks[3], "fossilID", "F1");
            var miner = MinerScene.Miner(Vector3.zero);
            Host.Set(miner, "miningLayer", (LayerMask)((1 << MinerScene.BlockLayer) | (1 << 10)));
            var hud = Make("Hud").AddComponent<UIMinerHud>();
            Host.Set(hud, "barrelButton", Make("BarrelButton"));
            Host.Set(hud, "obeliskButton", Make("ObeliskButton"));
            Make("LevelManager").AddComponent<LevelManager>();
            int keys = 0, fossils = 0, dropped = 0;
            Action<int, int> onKeys = (count, zoneIndex) => keys = count, onFossils = (count, zoneIndex) => fossils = count;
            Action onDropped = () => dropped++;
            Zone.OnZoneKeyCountChanged += onKeys;
            Zone.OnZoneFossilCountChanged += onFossils;
            Zone.OnKeyDropped += onDropped;
            try
            {
                Host.Play();
                Host.Step();
                Assert.Equal(5, zone.NumberOfBlocks);

                Strike(miner, 0, 2);
                Assert.True(zone.buildings[0].gameObject.activeSelf);
                Assert.Equal((40, 0), (zone.ZoneCompletion, dropped));
                // Completion moves from 40 to 60 here, past the 50 threshold, so exactly one key
                // drops, at the gold block's position (1, 0, 1).
                Strike(miner, 1, 3);
                Assert.Equal((60, 1), (zone.ZoneCompletion, dropped));
                Assert.Equal(new Vector3(1, 0, 1), UnityEngine.Object.FindObjectOfType<Key>().transform.position);
                // Walking onto the key collects it, so the zone's key count becomes 1 and the key
                // object is gone.
                miner.transform.position = new Vector3(1, 0, 1);
                Host.Run(0.1f);
                Assert.Equal(1, keys);
                Assert.Null(UnityEngine.Object.FindObjectOfType<Key>());

                // Breaking blocks[3], which carries fossil id F1, counts one fossil found.
                Strike(miner, 3, 2);
                Assert.Equal(1, fossils);
                // Destroying the zone and stepping saves its completion as a fraction: 60 percent
                // is stored as 0.6 under ZONE_0_COMPLETION, since the zone keeps the default id 0.
                UnityEngine.Object.Destroy(zoneObject);
                Host.Step();
                Assert.Equal(0.6f, PlayerPrefs.GetFloat("ZONE_0_COMPLETION"), 3);
            }
            finally
            {
                Zone.OnZoneKeyCountChanged -= onKeys;
                Zone.OnZoneFossilCountChanged -= onFossils;
                Zone.OnKeyDropped -= onDropped;
            }
        }

        [Fact]
        public void TriggersRaiseTheirEventsWhenThePlayerEnters()
        {
            // The kinematic rigidbody lets the player's collider raise trigger events, and every
            // trigger below overlaps it at the origin.
            var player = Make("Player");
            player.tag = "Player";
            player.AddComponent<Rigidbody>().isKinematic = true;
            player.AddComponent<BoxCollider>();
            GameObject Trigger(string name)
            {
                var go = Make(name);
                go.AddComponent<BoxCollider>().isTrigger = true;
                return go;
            }
            var stage = Trigger("Stage").AddComponent<StageTrigger>();
            // Zone 2 and stage 3 should give the "stage 2.3" event, the Reached23 preference and a
            // deactivated trigger.
            Host.Set(stage, "zone", 2);
            Host.Set(stage, "stage", 3);
            var endLevel = Trigger("EndLevel");
            Make("Marker", endLevel.transform);
            endLevel.AddComponent<EndLevelTrigger>();
            Trigger("Key").AddComponent<Key>();
            var eventTrigger = Trigger("Event").AddComponent<AdventureMiner.EventTrigger>();
            Trigger("Confiner").AddComponent<ConfinerDisabler>();
            Trigger("TerrainTrigger").AddComponent<MiningTerrainTrigger>();
            var gate = Trigger("Gate").AddComponent<Gate>();
            var wall = Make("Wall").AddComponent<MiningStructure>();
            Host.Set(wall, "partsParent", Make("Parts", wall.transform).transform);
            // The wall guarded by the gate breaks after a single hit.
            Host.Set(wall, "hitsToBreak", 1);
            wall.gameObject.AddComponent<BoxCollider>();
            Host.Set(gate, "breakableWall", wall);
            Host.Set(gate, "animator", gate.gameObject.AddComponent<Animator>());
            Make("Ground").AddComponent<MeshRenderer>().gameObject.AddComponent<Ground>();
            Make("Mountain").AddComponent<Mountain>();

            var raised = new List<string>();
            Action<int, int> onStage = (z, s) => raised.Add($"stage {z}.{s}");
            Action onEnd = () => raised.Add("end"), onKey = () => raised.Add("key"), onConfiner = () => raised.Add("confiner"), onTerrain = () => raised.Add("terrain");
            Action<Ground> onGround = g => raised.Add("ground");
            Action<Mountain> onMountain = m => raised.Add("mountain");
            Action<SoundEvent> onSound = s => raised.Add(s.ToString());
            eventTrigger.OnPlayerEnterTrigger.AddListener(() => raised.Add("event"));
            StageTrigger.OnStageReached += onStage;
            EndLevelTrigger.OnEndLevelReached += onEnd;
            Key.OnKeyCollected += onKey;
            ConfinerDisabler.OnPlayerEnter += onConfiner;
            MiningTerrainTrigger.OnPlayerEnter += onTerrain;
            Ground.OnGroundCreated += onGround;
            Mountain.OnMountainCreated += onMountain;
            GameEvents.OnSoundEvent += onSound;
            try
            {
                Host.Play();
                gate.SetKeyCollected();
                // This 0.1 second run lets the overlapping triggers fire, while the direct gate
                // calls around it drive the gate without any trigger.
                Host.Run(0.1f);
                gate.OpenWithAnimation();
                gate.SetAsOpen();

                // Both lists are sorted, so only which events were raised counts, not their order,
                // and CONFIRMATION is the one sound event expected.
                Assert.Equal(new[] { "confiner", "end", "event", "ground", "key", "mountain", "stage 2.3", "terrain", "CONFIRMATION" }.OrderBy(s => s), raised.OrderBy(s => s));
                Assert.Contains(typeof(Mountain), PathManager.ObstacleList);
                Assert.False(stage.gameObject.activeSelf);
                Assert.Equal(1, PlayerPrefs.GetInt("Reached23"));
                // Only the OpenGate trigger is expected on the gate's animator, and the wall's
                // collider must end up disabled.
                Assert.Equal(new[] { "OpenGate" }, gate.GetComponent<Animator>().Triggers);
                Assert.False(wall.GetComponent<Collider>().enabled);
            }
            finally
            {
                StageTrigger.OnStageReached -= onStage;
                EndLevelTrigger.OnEndLevelReached -= onEnd;
                Key.OnKeyCollected -= onKey;
                ConfinerDisabler.OnPlayerEnter -= onConfiner;
                MiningTerrainTrigger.OnPlayerEnter -= onTerrain;
                Ground.OnGroundCreated -= onGround;
                Mountain.OnMountainCreated -= onMountain;
                GameEvents.OnSoundEvent -= onSound;
            }
        }

        [Fact]
        public void LevelDesignSettingsPlacesTheChosenZonePrefabAtTheChosenLocation()
        {
            var designer = Make("Designer").AddComponent<LevelDesignSettings>();
            var cave = Host.Prefab(Make("Cave"));
            var spot = Make("Spot");
            spot.transform.position = new Vector3(7, 0, 7);
            var slider = Make("Slider").AddComponent<Slider>();
            Host.Set(designer, "zonePrefabs", new[] { cave });
            Host.Set(designer, "zoneLocations", new[] { Make("Origin").transform, spot.transform });
            Host.Set(designer, "zonePrefabDropdown", Make("Dropdown").AddComponent<TMP_Dropdown>());
            Host.Set(designer, "zoneLocationSlider", slider);
            Host.Play();
            // The slider is set after Play, and value 1 chooses the second location, the spot at
            // (7, 0, 7).
            slider.value = 1;

            designer.CreateZone();
            // The new zone is expected as the designer's first child, named the way Unity names an
            // instantiated prefab.
            var zone = designer.transform.GetChild(0);
            Assert.Equal("Cave(Clone)", zone.name);
            Assert.Equal(new Vector3(7, 0, 7), zone.position);
        }
    }
}
