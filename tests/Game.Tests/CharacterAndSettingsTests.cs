/*
 * Drives joysticks and the character they steer, the character model and scenery colour settings,
 * debug hacks with the sound and haptics buttons, and analytics logging, all in a scene host.
 * Objects come from Make or Wired, and private fields are written or read by name through Host.Set
 * and Host.Get. Host.Play must run before time is advanced with Host.Step or Host.Run. Static
 * events and flags such as onPointerDown, OnMustHack and DebugUtils.debugActive are shared by all
 * tests, so each test that touches them restores them in a finally block.
 */
using System.Collections.Generic;
using AdventureMiner;
using Example;
using GameAnalyticsSDK;
using HSVPicker;
using MoreMountains.NiceVibrations;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class CharacterAndSettingsTests : SceneTest
    {
        /// <summary>
        /// Builds a wired joystick and moves its background to the given point. Pointer positions
        /// in the tests are chosen relative to that point: a press at (300,200) against a
        /// background at (200,200) is expected to read as input (1,0).
        /// </summary>
        static T Stick<T>(string name, Vector3 at) where T : Joystick
        {
            var stick = Wired<T>(name);
            var background = (RectTransform)Host.Get(stick, "background");
            background.position = at;
            return stick;
        }

        /// <summary>
        /// Only position is set; every other pointer field keeps its default.
        /// </summary>
        static PointerEventData Pointer(float x, float y) => new PointerEventData { position = new Vector2(x, y) };

        [Fact]
        public void TheStickTurnsTheCharacterAndLevelEventsShowAndHideIt()
        {
            var stick = Stick<FloatingJoystick>("Stick", new Vector3(200, 200, 0));
            var manager = Make("Input").AddComponent<JoystickInputManager>();
            Host.Set(manager, "joystick", stick);
            var character = Wired<PlayerCharacterController>("Character");
            // With walking off, the character is expected to stay at its start: moving it to
            // (9,0,9) after Play must be undone by one step.
            character.SetCanWalk(false);
            character.transform.position = new Vector3(1, 0, 1);
            Make("Game").AddComponent<GameController>();
            int downs = 0;
            System.Action onDown = () => downs++;
            // onPointerDown is static. The handler is removed in finally so that later tests don't
            // keep incrementing this counter.
            JoystickInputManager.onPointerDown += onDown;
            try
            {
                Host.Play();
                character.transform.position = new Vector3(9, 0, 9);
                Host.Step();
                Assert.Equal(new Vector3(1, 0, 1), character.transform.position);
                var background = (RectTransform)Host.Get(stick, "background");
                Assert.False(background.gameObject.activeSelf);

                // The press is 100 units to the right of the background, so it is expected to give
                // full input (1,0), show the background and fire onPointerDown once.
                stick.OnPointerDown(Pointer(300, 200));
                Assert.True(background.gameObject.activeSelf);
                Assert.Equal(new Vector2(1, 0), JoystickInputManager.GetInput());
                Assert.Equal(1, downs);
                Host.Run(1f);
                // One second of right input is expected to turn the character to a yaw of 270
                // degrees, to one decimal place, with "move" at 1 and the movement particles
                // playing.
                Assert.Equal(270f, character.transform.eulerAngles.y, 1);
                Assert.Equal(1f, character.GetAnimatorFloat("move"));
                Assert.True(((ParticleSystem)Host.Get(character, "movementParticles")).isPlaying);

                stick.OnPointerUp(Pointer(300, 200));
                Host.Run(0.1f);
                // After release, input clears, "move" drops to 0 and the particles stop.
                Assert.False(JoystickInputManager.HasInput());
                Assert.Equal(0f, character.GetAnimatorFloat("move"));
                Assert.False(((ParticleSystem)Host.Get(character, "movementParticles")).isPlaying);

                // The static level delegates are invoked directly. Failing a level hides the input
                // manager's object, and starting a level shows it again.
                GameController.onLevelFailed();
                Assert.False(manager.gameObject.activeSelf);
                GameController.onLevelStarted();
                Assert.True(manager.gameObject.activeSelf);
            }
            finally
            {
                JoystickInputManager.onPointerDown -= onDown;
            }
        }

        [Fact]
        public void DynamicAndVariableSticksMoveTheirBackgroundAndRigidbody()
        {
            // Both sticks have their background at the origin, so a pointer position equals its
            // offset from the background.
            var dynamic = Stick<DynamicJoystick>("Dynamic", Vector3.zero);
            var variable = Stick<VariableJoystick>("Variable", Vector3.zero);
            var player = Make("Player").AddComponent<JoystickPlayerExample>();
            player.variableJoystick = variable;
            player.rb = player.gameObject.AddComponent<Rigidbody>();
            player.rb.useGravity = false;
            player.speed = 500;
            var sizer = Make("Sizer").AddComponent<JoystickSizeChanger>();
            Host.Set(sizer, "joystick", Stick<FloatingJoystick>("Small", Vector3.zero));
            Host.Set(sizer, "background", Make("Big").AddComponent<RectTransform>());
            Host.Set(sizer, "button", Make("Press").AddComponent<Button>());
            Host.Play();
            Host.Step();

            // A dynamic stick is expected to move its background to the press, here (100,0), and
            // report direction (1,0).
            dynamic.OnPointerDown(Pointer(100, 0));
            Assert.Equal(new Vector2(100, 0), ((RectTransform)Host.Get(dynamic, "background")).anchoredPosition);
            Assert.Equal(new Vector2(1, 0), dynamic.Direction);

            // A press at (0,50) reads as (0,1). With speed 500, the example player's rigidbody is
            // expected to have velocity (0,0,10) after 0.1 s, so the stick's y maps to the world z
            // axis.
            variable.OnPointerDown(Pointer(0, 50));
            Assert.Equal(new Vector2(0, 1), variable.Direction);
            Host.Run(0.1f);
            Assert.Equal(new Vector3(0, 0, 10), player.rb.velocity);

            var background = (RectTransform)Host.Get(sizer, "background");
            var button = (Button)Host.Get(sizer, "button");
            // Five presses are expected to scale the big background to 1.36, to three decimals.
            // After 10.5 s, the small stick's background scale must be back at 1.
            for (int press = 0; press < 5; press++) button.onClick.Invoke();
            Assert.Equal(1.36f, background.localScale.x, 3);
            Host.Run(10.5f);
            Assert.Equal(1f, ((RectTransform)Host.Get((FloatingJoystick)Host.Get(sizer, "joystick"), "background")).localScale.x);
        }

        /// <summary>The child at the path of child indices, made with the siblings before it where missing.</summary>
        static Transform At(Transform root, params int[] path)
        {
            // For each index, missing siblings are created until that index exists, then the walk
            // goes one level down. For example, path {0,3} on an empty root makes child0, then
            // child0 to child3 under it, and returns that child3.
            foreach (int index in path)
            {
                while (root.childCount <= index) Make("child" + root.childCount, root);
                root = root.GetChild(index);
            }
            return root;
        }

        [Fact]
        public void CharacterAndSceneryColourSettingsApplyModelsEffectsAndColours()
        {
            var settings = Wired<CharacterSettings>("Character");
            var models = new[] { Make("Standard"), Make("Strong"), Make("Hyper") };
            var menus = new[] { Make("Menu0"), Make("Menu1"), Make("Menu2") };
            // Menus 0 and 1 get nested child chains. With model 1 chosen, the controller is
            // expected to hold two power effects, which matches the two leaf paths given to menu
            // 1.
            foreach (var path in new[] { new[] { 0, 3, 0, 1, 2 }, new[] { 0, 3, 0, 1, 3, 1 } }) At(menus[0].transform, path);
            foreach (var path in new[] { new[] { 0, 3, 0 }, new[] { 0, 3, 1 } }) At(menus[1].transform, path);
            Host.Set(settings, "characterModels", models);
            Host.Set(settings, "characterModelMenus", menus);
            Host.Set(settings, "characterBackpackRoot", new[] { Make("B0").transform, Make("B1").transform, Make("B2").transform });
            Host.Set(settings, "pickaxeModels", new[] { Make("Pick0"), Make("Pick1") });
            Host.Set(settings, "standardImages", new[] { Make("Swatch").AddComponent<Image>() });
            // Each renderer the settings hold gets its own material before Play. A null shader is
            // enough for colour properties to be set and read.
            foreach (var model in new[] { "standardRenderer", "strongRenderer", "hyperRenderer", "strongBeardRenderer" })
                ((Renderer)Host.Get(settings, model)).sharedMaterial = new Material((Shader)null);
            // The picker is read from the settings and handed to the user button and the scenery
            // settings, so one colour change reaches both.
            var picker = (ColorPicker)Host.Get(settings, "colorPicker");
            picker.image = Make("PickerImage").AddComponent<Image>();
            var user = Make("User").AddComponent<ColorPickerUser>();
            Host.Set(user, "colorPicker", picker);
            var floor = Make("Floor").AddComponent<MeshRenderer>();
            floor.sharedMaterial = new Material((Shader)null) { name = "terrain" };
            var cliff = Make("Cliff").AddComponent<MeshRenderer>();
            cliff.sharedMaterial = new Material((Shader)null) { name = "Rock" };
            cliff.sharedMaterial.SetColor("_Shade", Color.black);
            var scenery = Make("Scenery").AddComponent<SceneryColorSettings>();
            var floorImage = Make("FloorImage").AddComponent<Image>();
            Host.Set(scenery, "colorPicker", picker);
            Host.Set(scenery, "floorRenderers", new List<MeshRenderer> { floor });
            Host.Set(scenery, "floorImages", new[] { floorImage });
            Host.Set(scenery, "floorMaterialProperty", "_Color");
            Host.Set(scenery, "cliffRenderers", new List<MeshRenderer> { cliff });
            var cliffImage = Make("CliffImage").AddComponent<Image>();
            cliffImage.color = Color.blue;
            Host.Set(scenery, "cliffImages", new[] { cliffImage });
            Host.Set(scenery, "cliffMaterialShadowProperty", "_Shade");
            Host.Set(scenery, "miningBlocks", Make("Blocks"));
            Host.Play();
            Host.Step();

            var dropdown = (TMP_Dropdown)Host.Get(settings, "characterModelDropdown");
            dropdown.options.AddRange(new[] { new TMP_Dropdown.OptionData("a"), new TMP_Dropdown.OptionData("b"), new TMP_Dropdown.OptionData("c") });
            // Three options are added first, so that index 1 is a valid selection when ApplyModel
            // reads it.
            dropdown.value = 1;
            settings.ApplyModel();
            var controller = (PlayerCharacterController)Host.Get(settings, "playerController");
            // Applying model 1 must make that model the controller's Model, show it and hide model
            // 0.
            Assert.Same(models[1], controller.Model);
            Assert.True(models[1].activeSelf && !models[0].activeSelf);
            Assert.Equal(2, controller.PowerEffects.Count);
            // Toggling once turns every effect on, and toggling again turns them all off.
            settings.TogglePowerEffect();
            Assert.All(controller.PowerEffects, effect => Assert.True(effect.activeSelf));
            settings.TogglePowerEffect();
            Assert.All(controller.PowerEffects, effect => Assert.False(effect.activeSelf));

            // The first click hides the picker, and the second opens it again before the colour
            // changes.
            user.HandleClick();
            Assert.False(picker.gameObject.activeSelf);
            user.HandleClick();
            // The new picker colour is expected to reach the floor's own material instance on
            // _Color. The cliff's _Shade is expected to read blue, the cliff image's colour,
            // rather than the black it was given.
            floorImage.color = Color.red;
            picker.CurrentColor = Color.red;
            Assert.Equal(Color.red, floor.materials[0].GetColor("_Color"));
            Assert.Equal(Color.blue, cliff.sharedMaterial.GetColor("_Shade"));
            var mountain = Make("Mountain").AddComponent<Mountain>();
            // Spawning a mountain whose look shares the cliff material is expected to add that
            // look to cliffRenderers on the next step, making two entries.
            mountain.MountainAppearance = Host.Prefab(Make("Look"));
            mountain.MountainAppearance.AddComponent<MeshRenderer>().sharedMaterial = cliff.sharedMaterial;
            controller.enabled = false;
            Host.Step();
            var cliffs = (List<MeshRenderer>)Host.Get(scenery, "cliffRenderers");
            Assert.Equal(2, cliffs.Count);
            // ToggleCliffs is static and is expected to hide the cliff object.
            SceneryColorSettings.ToggleCliffs();
            Assert.False(cliff.gameObject.activeSelf);
            // A removed mountain takes its hidden look out of the cliffs
            Object.Destroy(mountain.gameObject);
            Host.Step();
            // cliffs is the same list instance read before the mountain was destroyed, so this
            // checks the live list.
            Assert.Equal(new[] { cliff }, cliffs);
            SceneryColorSettings.ToggleMiningBlocks();
            Assert.False(((GameObject)Host.Get(scenery, "miningBlocks")).activeSelf);
        }

        [Fact]
        public void HacksNeedDebugAndTheSoundAndHapticsButtonsSwitchThemOff()
        {
            // Builds an ore table, pools it, places a Stone block at the origin and a miner 2
            // units behind it. The miner's animation-event component drives the strike at the end.
            var table = MinerScene.OreTable();
            MinerScene.Pool(table);
            var stone = MinerScene.Block(table, "Stone", Vector3.zero);
            var strikes = MinerScene.Miner(new Vector3(0, 0, -2)).GetComponentInChildren<MinerAnimationEvents>();
            var helper = Make("Hacks").AddComponent<HackerHelper>();
            Host.Set(helper, "hackKeyMappings", new[] { new HackKeyMapping { Hack = Hack.Win, InputKeyCode = KeyCode.W } });
            var sound = Wired<SoundButton>("Sound");
            var haptics = Wired<HapticsButton>("Haptics");
            var testing = Make("Testing").AddComponent<NTestingController>();
            // Seeded prefs for map 0 and character 0's stats. The testing controller is expected
            // to read them as StackCapacity 8 and CharacterMoveSpeed 0.7.
            PlayerPrefs.SetInt("MAP_0", 1);
            PlayerPrefs.SetString("CHARACTER_0", "{\"stat\":[{\"value\":0.5},{\"value\":3}]}");
            var hacks = new List<Hack>();
            System.Action<Hack> onHack = hacks.Add;
            HackerHelper.OnMustHack += onHack;
            try
            {
                Host.Play();
                Host.Step();
                Assert.Equal(8, NTestingController.StackCapacity);
                Assert.Equal(0.7f, NTestingController.CharacterMoveSpeed, 3);

                // With debug off, pressing and releasing F9 over two steps must raise no hack.
                DebugUtils.debugActive = false;
                Host.SetKey(KeyCode.F9, true);
                Host.Step();
                Host.SetKey(KeyCode.F9, false);
                Host.Step();
                Assert.Empty(hacks);

                DebugUtils.debugActive = true;
                foreach (var key in new[] { KeyCode.F9, KeyCode.W })
                {
                    Host.SetKey(key, true);
                    Host.Step();
                    Host.SetKey(key, false);
                    Host.Step();
                }
                // With debug on, F9 is expected to raise MoreCurrency and the W mapping Win, in
                // press order.
                Assert.Equal(new[] { Hack.MoreCurrency, Hack.Win }, hacks);
            }
            finally
            {
                HackerHelper.OnMustHack -= onHack;
                // debugActive is static, so it is reset for tests that follow.
                DebugUtils.debugActive = false;
            }

            // One click on sound is expected to show the off graphic, and a sound played while
            // muted must not become LastSfx.
            sound.Click();
            Assert.True(((GameObject)Host.Get(sound, "buttonOff")).activeSelf);
            AudioManager.PlaySFX("muted");
            Assert.NotEqual("muted", AudioManager.LastSfx);
            // The first haptics click shows the on graphic and the second the off graphic. After
            // that, a strike that damages the stone to 0.5 must play no vibration.
            haptics.Click();
            Assert.True(((GameObject)Host.Get(haptics, "buttonOn")).activeSelf);
            haptics.Click();
            Assert.True(((GameObject)Host.Get(haptics, "buttonOff")).activeSelf);
            MMVibrationManager.Played.Clear();
            strikes.Mine();
            Assert.Equal(0.5f, stone.CurrentState);
            Assert.Empty(MMVibrationManager.Played);
        }

        [Fact]
        public void AnalyticsAddPlayedTimeLogKpisInDebugAndSendEvents()
        {
            var logs = Make("Analytics").AddComponent<AnalyticsLogs>();
            // With a 1 s interval and 1.1 s of play, the played time should rise by between 1 and
            // 1.2.
            Host.Set(logs, "playedTimeAdditionInterval", 1f);
            Host.Set(logs, "logKpis", true);
            Make("GameAnalytics").AddComponent<GameAnalyticsLogs>();
            // Events is a static list, so it is cleared before Play records "Initialize".
            GameAnalytics.Events.Clear();
            float played = GameManager.Instance.playedTime;
            DebugUtils.debugActive = true;
            try
            {
                Host.Play();
                Host.Run(1.1f);
                Assert.InRange(GameManager.Instance.playedTime - played, 1f, 1.2f);
                // With logKpis and debug on, a collected key is expected to log
                // "[Analytics.delegates] KeyCollected".
                Key.OnKeyCollected();
                Assert.Contains((LogType.Log, "[Analytics.delegates] KeyCollected"), Host.Logs);

                GameAnalyticsLogs.LogLevelStartEvent(12);
                GameAnalyticsLogs.LogCurrencyUseEvent(5, "coins", "pickaxe");
                GameAnalyticsLogs.LogCustomEvent("Boost", 2);
                // Events are expected in call order after "Initialize". For example, level 12 is
                // reported as "Progression Start Chapter_1 Level_12".
                Assert.Equal(new[] { "Initialize", "Progression Start Chapter_1 Level_12", "Resource Sink currency 5 coins pickaxe", "Design Boost 2" }, GameAnalytics.Events);
            }
            finally
            {
                DebugUtils.debugActive = false;
            }
        }
    }
}
