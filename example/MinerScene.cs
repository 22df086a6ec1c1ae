/*
 * Builds a mining scene in code, one piece per method: a table of two ores, a pool holding one
 * collectable-ore prefab, mining blocks, the miner with its child objects, and the buildings it
 * visits. The table from OreTable is passed on to Pool and Block, and each block names its ore by
 * one of the table's keys. Components are wired through Host.Set with a member's name as a string.
 * Children made by Child are placed relative to their parent. BlockLayer links the blocks to the
 * layer mask the miner mines.
 */
using System.Collections.Generic;
using AdventureMiner;
using RotaryHeart.Lib.SerializableDictionary;
using UnityEngine;

namespace Example
{
    /// <summary>Builds the mining parts of a scene in code: ore table, ore prefab pool, blocks, the miner and the buildings it visits.</summary>
    public static class MinerScene
    {
        /// <summary>
        /// Blocks go on this layer, and the miner's mining mask is built from it: 1 &lt;&lt; 8 =
        /// 256, a mask that holds layer 8 alone.
        /// </summary>
        public const int BlockLayer = 8;

        /// <summary>
        /// Returns a new table with two ores, each keyed by the same string as its definition's
        /// name. Stone has 2 hp, worth 1 and price 1; Gold has 3 hp, worth 5 and price 10.
        /// </summary>
        public static OreTable OreTable()
        {
            var table = ScriptableObject.CreateInstance<OreTable>();
            table.definitionsDictionary = new SerializableDictionaryBase<string, OreDefinition>
            {
                ["Stone"] = Ore("Stone", hp: 2, worth: 1, price: 1),
                ["Gold"] = Ore("Gold", hp: 3, worth: 5, price: 10),
            };
            return table;
        }

        /// <summary>
        /// Each of the three materials is made with a null shader and named after the ore plus a
        /// suffix, so "Gold" gives "Gold ore", "Gold block" and "Gold inside".
        /// </summary>
        static OreDefinition Ore(string name, double hp, int worth, double price) => new OreDefinition
        {
            name = name, blockHp = hp, blockOreWorth = worth, price = price,
            oreMaterial = new Material((Shader)null) { name = name + " ore" },
            blockMaterial = new Material((Shader)null) { name = name + " block" },
            rockInsideMaterial = new Material((Shader)null) { name = name + " inside" },
        };

        /// <summary>The pool with the "CollectableOre" prefab: a kinematic body, its collectable and magnet target.</summary>
        public static void Pool(OreTable table)
        {
            // The prefab root carries a kinematic body and a 0.3-unit box. Each trigger sphere
            // sits on its own child, Pickup or Attract.
            var ore = new GameObject("CollectableOre");
            ore.AddComponent<Rigidbody>().isKinematic = true;
            ore.AddComponent<BoxCollider>().size = Vector3.one * 0.3f;
            ore.AddComponent<OreCollector>();
            var pickup = new GameObject("Pickup");
            pickup.transform.SetParent(ore.transform);
            pickup.AddComponent<SphereCollider>().isTrigger = true;
            var collectable = pickup.AddComponent<Collectable>();
            // Attract is told apart from Pickup only by its tag. Both children carry a trigger
            // sphere of default size.
            var attract = new GameObject("Attract") { tag = "MagnetAttract" };
            attract.transform.SetParent(ore.transform);
            attract.AddComponent<SphereCollider>().isTrigger = true;
            // CollectableOre is added once its Pickup child exists, so the collectable handed to
            // it is that child's component.
            var collectableOre = ore.AddComponent<CollectableOre>();
            Host.Set(collectableOre, "oreTable", table);
            Host.Set(collectableOre, "collectable", collectable);
            Host.Prefab(ore);
            // The pool's prefab list holds only this one ore prefab, and the pool sits on its own
            // object named "Pool".
            Host.Set(new GameObject("Pool").AddComponent<PoolManager>(), "prefabs", new List<GameObject> { ore });
        }

        /// <summary>
        /// When gameObject is given, it is reused and moved to position. When it is null, a new
        /// object is made and named after the ore.
        /// </summary>
        public static MiningBlock Block(OreTable table, string ore, Vector3 position, GameObject gameObject = null)
        {
            gameObject ??= new GameObject(ore);
            // Without this layer the block would fall outside the miner's mask of 1 << BlockLayer.
            gameObject.layer = BlockLayer;
            gameObject.transform.position = position;
            // A BoxCollider is added every time, even to a passed object that already has one.
            gameObject.AddComponent<BoxCollider>();
            // An existing MiningBlock on a passed object is kept rather than doubled.
            var block = gameObject.GetComponent<MiningBlock>() ?? gameObject.AddComponent<MiningBlock>();
            var top = new GameObject("Top");
            // With worldPositionStays false, Top and Body keep a zero local position, so both sit
            // exactly at the block's position.
            top.transform.SetParent(gameObject.transform, false);
            var body = new GameObject("Body");
            body.transform.SetParent(gameObject.transform, false);
            Host.Set(block, "oreTable", table);
            Host.Set(block, "oreName", ore);
            Host.Set(block, "blockObject", body.transform);
            Host.Set(block, "topObject", top.transform);
            Host.Set(block, "topObjMeshFilter", top.AddComponent<MeshFilter>());
            Host.Set(block, "topObjRenderer", top.AddComponent<MeshRenderer>());
            Host.Set(block, "blockRenderer", body.AddComponent<MeshRenderer>());
            return block;
        }

        /// <summary>The player's miner at the position, facing +z, with its model, sensor, magnet and backpack.</summary>
        public static Miner Miner(Vector3 position)
        {
            // The "Player" tag and the kinematic body with a box are set on the root. Everything
            // else hangs on children made through Child.
            var go = new GameObject("Miner") { tag = "Player" };
            go.transform.position = position;
            go.AddComponent<Rigidbody>().isKinematic = true;
            go.AddComponent<BoxCollider>();
            var controller = go.AddComponent<PlayerCharacterController>();
            // The Model sits 0.6 units ahead on local +z and holds the Animator, particles and
            // animation events.
            var model = Child(go, "Model", new Vector3(0, 0, 0.6f));
            Host.Set(controller, "animator", model.AddComponent<Animator>());
            Host.Set(controller, "movementParticles", model.AddComponent<ParticleSystem>());
            var sensor = Child(go, "Sensor", Vector3.zero);
            sensor.AddComponent<SphereCollider>().isTrigger = true;
            sensor.AddComponent<MiningSensor>();
            // Aura is deactivated only after its components are added. Magnet is its child, so the
            // magnet's 3-unit trigger starts inactive along with it.
            var aura = Child(go, "Aura", Vector3.zero);
            aura.AddComponent<OreMagnetAuraProperty>();
            aura.AddComponent<OreMagnetBonusAura>();
            aura.SetActive(false);
            var magnet = Child(aura, "Magnet", Vector3.zero);
            magnet.AddComponent<SphereCollider>().isTrigger = true;
            magnet.GetComponent<SphereCollider>().radius = 3f;
            var fx = Child(go, "BoostFX", Vector3.zero);
            Child(fx, "Particles", Vector3.zero).AddComponent<ParticleSystem>();
            var miner = go.AddComponent<Miner>();
            // The mining position sits 0.6 units ahead, the same offset as the model.
            Host.Set(miner, "miningPosition", Child(go, "MiningPosition", new Vector3(0, 0, 0.6f)).transform);
            // 1 << 8 gives a mask of 256, which selects the blocks' layer and no other.
            Host.Set(miner, "miningLayer", (LayerMask)(1 << BlockLayer));
            Host.Set(miner, "miningRadius", 2f);
            Host.Set(miner, "backpackTopObj", Child(go, "BackpackTop", Vector3.up).transform);
            Host.Set(miner, "backpackRootObj", Child(go, "BackpackRoot", Vector3.up).transform);
            Host.Set(miner, "oreMagnet", magnet.AddComponent<OreMagnet>());
            Host.Set(miner, "sellOresBalloon", Child(go, "SellBalloon", Vector3.up));
            Host.Set(miner, "upgradeBalloon", Child(go, "UpgradeBalloon", Vector3.up));
            Host.Set(miner, "boostFXObj", fx);
            // The animation-events component sits on the Model next to the Animator, and is
            // pointed back at the Miner on the root.
            Host.Set(model.AddComponent<MinerAnimationEvents>(), "miner", miner);
            // ObjectController gets the miner's root as the player object and the Model's
            // transform for mining.
            var objects = new GameObject("Objects").AddComponent<ObjectController>();
            objects.PlayerObj = go;
            objects.Mining = model.transform;
            // The separate "Player" object holds the game's AdventureMiner.Player, given this
            // miner.
            new GameObject("Player").AddComponent<AdventureMiner.Player>().miner = miner;
            return miner;
        }

        /// <summary>An upgradable building with its interactable circle, animator, foot node and paying pace.</summary>
        public static T Upgrader<T>(Vector3 at) where T : Building_Upgradable
        {
            // The building's object is named after its concrete type, for example
            // "Building_ToolUpgrade".
            var go = new GameObject(typeof(T).Name);
            go.transform.position = at;
            go.AddComponent<BoxCollider>().isTrigger = true;
            go.AddComponent<Interactable>();
            // The Node child has no components and keeps a zero local offset, so it sits at the
            // building's position.
            new GameObject("Node").transform.SetParent(go.transform, false);
            var building = go.AddComponent<T>();
            Host.Set(building, "animator", go.AddComponent<Animator>());
            Host.Set(building, "timePerLevel", 1f);
            // A flat curve with value 1 over times 0 to 10.
            Host.Set(building, "timePerLevelDecRate", AnimationCurve.Constant(0, 10, 1));
            Host.Set(building, "timeBetweenCoins", 0.25f);
            Host.Set(building, "coinMoveTime", 0.1f);
            return building;
        }

        /// <summary>
        /// Three upgrade levels with damage 2, 4 and 8 at prices 0, 10 and 40. The two infinite
        /// multipliers are 2 and 1.5.
        /// </summary>
        public static PickaxeTable Pickaxes()
        {
            var pickaxes = ScriptableObject.CreateInstance<PickaxeTable>();
            pickaxes.priceInfiniteMultiplier = 2;
            pickaxes.damageInfiniteMultiplier = 1.5f;
            pickaxes.upgrades = new List<PickaxeUpgradeDefinition>
            {
                new PickaxeUpgradeDefinition { damage = 2, price = 0 },
                new PickaxeUpgradeDefinition { damage = 4, price = 10 },
                new PickaxeUpgradeDefinition { damage = 8, price = 40 },
            };
            return pickaxes;
        }

        /// <summary>The ore buyer with its animator and the interactable circle the player walks into.</summary>
        public static Building_OreBuyer OreBuyer(Vector3 at)
        {
            // The buyer's own object gets only the Animator. The trigger and Interactable go on
            // the child Circle, at the buyer's position.
            var buyer = new GameObject("Buyer").AddComponent<Building_OreBuyer>();
            buyer.transform.position = at;
            Host.Set(buyer, "animator", buyer.gameObject.AddComponent<Animator>());
            var circle = new GameObject("Circle");
            circle.transform.SetParent(buyer.transform, false);
            circle.AddComponent<BoxCollider>().isTrigger = true;
            circle.AddComponent<Interactable>();
            return buyer;
        }

        /// <summary>
        /// Parents first with worldPositionStays false, then sets localPosition, so local is
        /// relative to the parent: Vector3.up puts the child one unit above it.
        /// </summary>
        static GameObject Child(GameObject parent, string name, Vector3 local)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = local;
            return go;
        }
    }
}
