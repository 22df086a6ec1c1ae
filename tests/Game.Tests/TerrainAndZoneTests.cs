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
        OreTable table;
        MiningTerrain terrain;
        MiningBlockSettings settings;
        MiningBlock stone, gold;

        /// <summary>A terrain of a stone and a gold block, listed by the block settings, with their prefabs in the ore table.</summary>
        void BuildTerrain(Transform zone = null)
        {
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
            var texture = new Texture2D(2, 1);
            texture.SetPixel(0, 0, Color.white);
            diagram.sprite = Sprite.Create(texture, new Rect(0, 0, 2, 1), Vector2.zero);
            Host.Set(terrain, "diagram", diagram);
            Host.Set(terrain, "oreTable", table);
            Host.Set(terrain, "blocksContainer", Make("Blocks", terrainObject.transform).transform);
            stone = MinerScene.Block(table, "Stone", new Vector3(0, 0, 1));
            gold = MinerScene.Block(table, "Gold", new Vector3(1, 0, 1));
            var row = new RowToSavingText(1);
            row.blockStates.Add(new BlockState { worldPosition = new Vector3(0, 0, 1), blockObj = stone });
            row.blockStates.Add(new BlockState { worldPosition = new Vector3(1, 0, 1), blockObj = gold });
            Host.Set(terrain, "savingTexts", new List<RowToSavingText> { row });
            settings = Make("BlockSettings").AddComponent<MiningBlockSettings>();
            Host.Set(settings, "miningblocks", new List<MiningBlock> { stone, gold });
            Host.Set(settings, "blocksPrefabs", table.miningBlocks.ToArray());
            Host.Set(settings, "targetBlockDropdown", Make("Target").AddComponent<TMP_Dropdown>());
            Host.Set(settings, "newBlockDropdown", Make("New").AddComponent<TMP_Dropdown>());
            Host.Set(settings, "blockChangedText", Make("Changed").AddComponent<TextMeshProUGUI>());
        }

        [Fact]
        public void TheTerrainSavesItsStandingBlocksAndLoadsThemOnTheNextStart()
        {
            BuildTerrain();
            Host.Play();
            Host.Step();
            Assert.Equal(new[] { stone, gold }, terrain.MiningBlocks);
            Assert.Same(terrain, stone.MiningTerrain);
            stone.GetHit(1, Vector3.zero, Vector3.up);
            stone.GetHit(1, Vector3.zero, Vector3.up);
            Host.Step();

            Host.Reset();
            BuildTerrain();
            Host.Play();
            Host.Step();
            var loaded = terrain.MiningBlocks.ToList();
            Assert.Single(loaded);
            Assert.Equal("Gold", loaded[0].OreName);
            Assert.False(stone);
            Assert.False(gold);
        }

        [Fact]
        public void BlockSettingsReplaceTheTargetBlockAndRefuseNoneOrTheSame()
        {
            BuildTerrain();
            var text = (TextMeshProUGUI)Host.Get(settings, "blockChangedText");
            Host.Play();
            Host.Step();

            settings.ChangeBlocks();
            Assert.Equal("There is no block selected to be changed!", text.text);
            settings.HandleTargetBlockDropdownChange();
            Host.Set(settings, "newBlock", stone);
            settings.ChangeBlocks();
            Assert.Equal("Both blocks are the same!", text.text);

            ((TMP_Dropdown)Host.Get(settings, "newBlockDropdown")).value = 1;
            settings.HandleNewBlockDropdownChange();
            settings.ChangeBlocks();
            Assert.False(stone);
            var replacement = settings.Miningblocks[0];
            Assert.Equal("Gold", replacement.OreName);
            Assert.Equal(new Vector3(0, 0, 1), replacement.transform.position);
        }

        [Fact]
        public void LevelManagerRestoresTheSavedZoneAndMovesOnWhenThePlayerEntersTheNext()
        {
            Zone first = null, second = null;
            void Build()
            {
                var miner = MinerScene.Miner(new Vector3(0, 0, -20));
                var body = Make("Body", miner.transform);
                body.tag = "Miner";
                body.AddComponent<BoxCollider>();
                var hud = Make("Hud").AddComponent<UIMinerHud>();
                Host.Set(hud, "barrelButton", Make("BarrelButton"));
                Host.Set(hud, "obeliskButton", Make("ObeliskButton"));
                first = Zone(0, new Vector3(0, 0, 0));
                second = Zone(1, new Vector3(0, 0, 30));
                Make("LevelManager").AddComponent<LevelManager>();
            }
            Zone Zone(int id, Vector3 at)
            {
                var go = Make("Zone" + id);
                go.transform.position = at;
                go.AddComponent<BoxCollider>().isTrigger = true;
                var zone = go.AddComponent<Zone>();
                zone.id = id;
                zone.playerLocalSpawnPoint = new Vector3(0, 0, 5);
                Host.Set(zone, "lobby", Make("Lobby", go.transform).transform);
                return zone;
            }
            Build();
            int started = -1;
            Action<int> onStarted = zone => started = zone;
            LevelManager.OnLevelStarted += onStarted;
            try
            {
                Host.Play();
                Host.Step();
                Assert.Equal((0, 0), (started, LevelManager.CurrentZone));
                Assert.True(first.gameObject.activeSelf);
                Assert.False(second.gameObject.activeSelf);
                Assert.Equal(new Vector3(0, 0, 5), Miner.Current.transform.position);
                Assert.Same(first.Lobby, QuestManager.Instance.Lobby);

                second.gameObject.SetActive(true);
                Miner.Current.transform.position = new Vector3(0, 0, 30);
                Host.Run(0.1f);
                Assert.Equal(1, LevelManager.CurrentZone);
                Assert.False(first.gameObject.activeSelf);
                Assert.Same(second, Miner.Current.ZoneActive);

                Host.Reset();
                Build();
                Host.Play();
                Host.Step();
                Assert.Equal((1, 1), (started, LevelManager.CurrentZone));
                Assert.Equal(new Vector3(0, 0, 35), Miner.Current.transform.position);
            }
            finally
            {
                LevelManager.OnLevelStarted -= onStarted;
            }
        }

        [Fact]
        public void AZoneCountsItsMinedBlocksFossilsAndKeysAndSavesItsCompletion()
        {
            var zoneObject = Make("Zone");
            var zone = zoneObject.AddComponent<Zone>();
            zone.id = 3;
            BuildTerrain(zoneObject.transform);
            var hud = Make("Hud").AddComponent<UIMinerHud>();
            Host.Set(hud, "barrelButton", Make("BarrelButton"));
            Host.Set(hud, "obeliskButton", Make("ObeliskButton"));
            var completion = new List<float>();
            int keys = 0;
            Action<float> onPct = completion.Add;
            Action<int, int> onKeys = (count, zoneIndex) => keys = count;
            Zone.OnPctOfBlocksChanged += onPct;
            Zone.OnZoneKeyCountChanged += onKeys;
            try
            {
                Host.Play();
                Host.Step();
                zone.LevelStart();
                Assert.Equal(2, zone.NumberOfBlocks);

                gold.GetHit(1, Vector3.zero, Vector3.up);
                gold.GetHit(1, Vector3.zero, Vector3.up);
                gold.GetHit(1, Vector3.zero, Vector3.up);
                Host.Step();
                stone.onKeyCollected();
                Assert.Equal(0.5f, zone.ZoneCompletionBinary);
                Assert.Equal(new[] { 0.5f }, completion);
                Assert.Equal(1, keys);

                UnityEngine.Object.Destroy(zoneObject);
                Host.Step();
                Assert.Equal(0.5f, PlayerPrefs.GetFloat("ZONE_3_COMPLETION"));
            }
            finally
            {
                Zone.OnPctOfBlocksChanged -= onPct;
                Zone.OnZoneKeyCountChanged -= onKeys;
            }
        }

        [Fact]
        public void TriggersRaiseTheirEventsWhenThePlayerEnters()
        {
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
                Host.Run(0.1f);
                gate.OpenWithAnimation();
                gate.SetAsOpen();

                Assert.Equal(new[] { "confiner", "end", "event", "ground", "key", "mountain", "stage 2.3", "terrain", "CONFIRMATION" }.OrderBy(s => s), raised.OrderBy(s => s));
                Assert.Contains(typeof(Mountain), PathManager.ObstecleList);
                Assert.False(stage.gameObject.activeSelf);
                Assert.Equal(1, PlayerPrefs.GetInt("Reached23"));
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
            slider.value = 1;

            designer.CreateZone();
            var zone = designer.transform.GetChild(0);
            Assert.Equal("Cave(Clone)", zone.name);
            Assert.Equal(new Vector3(7, 0, 7), zone.position);
        }
    }
}
