/*
 * Xunit tests for fossils, the museum and the player interface: revealing and collecting fossils,
 * the museum's pages and reward, the canvas reacting to game events, ore counts and visuals, the
 * loader, tap-to-play, the opening letter, the tutorial and the mining cameras. Scenes are built
 * with the SceneTest helpers Make and Wired plus MinerScene blocks and miners, then driven with
 * Host.Play, Host.Step and Host.Run. Static events such as OnFossilRevealed and OnTapped are
 * subscribed only for as long as they are needed and then removed, so handlers do not carry over
 * into other tests. Host.Reset followed by a rebuild checks what is kept once: the collected
 * fossil and the finished tutorial.
 */
using System.Collections.Generic;
using AdventureMiner;
using Example;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class FossilAndHudTests : SceneTest
    {
        readonly OreTable table = MinerScene.OreTable();

        /// <summary>
        /// Passes each test's fresh ore table to MinerScene.Pool before the test builds blocks.
        /// </summary>
        public FossilAndHudTests() => MinerScene.Pool(table);

        static Sprite Icon(string name)
        {
            // A 1 by 1 sprite whose name lets the tests check which icon a screen ended up
            // showing.
            var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        [Fact]
        public void AGroundFossilIsRevealedAnnouncedSavedOnceAndLightsUpAndOpensTheMuseum()
        {
            var trilobite = Icon("trilobite");
            // Builds the guide, cameras, tutorial and fossil. It is called twice: before the
            // restart and after it, to check that the fossil is not collected a second time.
            GroundFossil Build()
            {
                var movements = Wired<Movements>("Movements");
                // The guide's miner prefab gets an Animator, whose "IsWalkingFossil" flag is
                // checked below.
                movements.MinerPrefab = Host.Prefab(Make("Guide"));
                movements.MinerPrefab.AddComponent<Animator>();
                var cameras = Wired<MainCameraManager>("Cameras");
                cameras.mainCameraShake = Make("Shaker").AddComponent<ScreenShaker>();
                Wired<TutorialManager>("Tutorial");
                var fossil = Make("Fossil").AddComponent<GroundFossil>();
                Host.Set(fossil, "collection", "Trilobite");
                Host.Set(fossil, "fossilIcon", trilobite);
                return fossil;
            }
            // The fossil lies under a block until the block is mined
            var buried = Build();
            buried.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            // As with the secret building, the kinematic rigidbody and trigger collider let the
            // fossil notice when its cover is gone, and the mask limits cover to the block layer.
            buried.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            Host.Set(buried, "revealingMask", (LayerMask)(1 << MinerScene.BlockLayer));
            var cover = MinerScene.Block(table, "Stone", Vector3.zero);
            var ui = Wired<FossilCollectedUI>("FossilUI");
            var canvas = Wired<CanvasManager>("Canvas");
            var museum = Wired<MuseumUI>("Museum");
            Host.Set(canvas, "museum", museum);
            var definition = ScriptableObject.CreateInstance<FossilDefinition>();
            (definition.id, definition.collection, definition.fossilIcon) = ("T1", "Trilobite", trilobite);
            // The piece's only renderer lives under the museum's interaction root, with a separate
            // material that Show is expected to swap in.
            var piece = new MuseumPiece { fossilReference = definition, objRenderers = new Renderer[] { Renderer("T1", Make("Trilobite", (RectTransform)Host.Get(museum, "interactionRoot")).transform) }, activeMaterial = new Material((Shader)null) };
            Host.Set(museum, "museumPieces", new[] { piece });
            string announced = null;
            // Records the announced collection name; the handler is removed in finally because the
            // event is static.
            System.Action<string, Sprite, Transform> onRevealed = (c, s, t) => announced = c;
            GroundFossil.OnFossilRevealed += onRevealed;
            try
            {
                Host.Play();
                Host.Run(1f);
                // While the block still covers it, the guide is not walking toward the fossil.
                Assert.False(Movements.Instance.MinerAnimator.GetBool("IsWalkingFossil"));
                Object.Destroy(cover.gameObject);
                Host.Run(10f);
                Assert.Equal("Trilobite", announced);
                // After reveal and collection, the ground fossil object no longer exists.
                Assert.Null(Object.FindObjectOfType<GroundFossil>());
                Assert.True(GroundFossil.FirstFossilCollected);
                Assert.True(Movements.Instance.currentlyGuiding);
                Assert.True(ui.gameObject.activeSelf);
                Assert.Equal("trilobite", ((Image)Host.Get(ui, "fossilIcon")).sprite.name);
                ui.CloseScreen();
                Assert.False(ui.gameObject.activeSelf);
                // Closing the fossil screen brings up the museum button on the canvas.
                Assert.True(((Button)Host.Get(canvas, "museumButton")).gameObject.activeSelf);
                museum.Show();
                // The collected T1 piece now shows activeMaterial.
                Assert.Same(piece.activeMaterial, piece.objRenderers[0].sharedMaterial);

                Host.Reset(Host.DataPath);
                announced = null;
                Build();
                Host.Play();
                // Ten seconds with no cover on the rebuilt fossil: no announcement.
                Host.Run(10f);
                Assert.Null(announced);
                // FindObjectOfType with true also searches inactive objects, so the rebuilt fossil
                // is found even though it has been switched off.
                Assert.False(Object.FindObjectOfType<GroundFossil>(true).gameObject.activeSelf);
            }
            finally
            {
                GroundFossil.OnFossilRevealed -= onRevealed;
            }
        }

        [Fact]
        public void MiningTheBlockThatHoldsAFossilRevealsItAndItFliesInUnlocksAndCloses()
        {
            var definition = ScriptableObject.CreateInstance<FossilDefinition>();
            definition.id = "F1";
            definition.collection = "Trilobite";
            definition.fossilIcon = Icon("trilobite");
            // The fossil object is built as a Stone block at (1, 0, 1) by handing MinerScene.Block
            // a ready-made CollectableFossil object.
            var fossil = (CollectableFossil)MinerScene.Block(table, "Stone", new Vector3(1, 0, 1), Make("Fossil").AddComponent<CollectableFossil>().gameObject);
            fossil.gameObject.layer = 10;
            Host.Set(fossil, "fossilDefinition", definition);
            Host.Set(fossil, "fossilVisual", Make("Visual", fossil.transform).transform);
            var block = MinerScene.Block(table, "Stone", new Vector3(0, 0, 1));
            block.gameObject.layer = 10;
            // The plain block carries fossilID "F1", the definition's id; mining it is expected to
            // bring the fossil object out.
            Host.Set(block, "fossilID", "F1");
            var miner = MinerScene.Miner(new Vector3(0, 0, -1));
            // Only layer-10 objects are minable, which is why both blocks are moved to layer 10.
            Host.Set(miner, "miningLayer", (LayerMask)(1 << 10));
            var strikes = miner.GetComponentInChildren<MinerAnimationEvents>();
            var screen = Wired<FossilCollectedUI>("FossilUI");
            ((Image)Host.Get(screen, "fossilIcon")).transform.position = new Vector3(0, 5, 0);
            PlayerPrefs.SetInt(AppConfig.TUT_FOSSIL, 1);
            Host.Play();
            Host.Step();
            Assert.False(fossil.gameObject.activeSelf);

            // Two strikes with a step between them break the block.
            strikes.Mine();
            Host.Step();
            strikes.Mine();
            Assert.True(fossil.gameObject.activeSelf);
            Host.Run(1f);
            Assert.True(definition.IsUnlocked);
            Assert.True(SetMuseumAsOpened.IsOpened);
            Assert.True(screen.gameObject.activeSelf);
            Assert.Equal("trilobite", ((Image)Host.Get(screen, "fossilIcon")).sprite.name);
            // After a second the visual has flown back to its parent's origin.
            Assert.Equal(Vector3.zero, ((Transform)Host.Get(fossil, "fossilVisual")).localPosition);

            ((Button)Host.Get(screen, "closeButton")).onClick.Invoke();
            Host.Run(1f);
            Assert.False(screen.gameObject.activeSelf);
            // Closing also leaves the inventory shut, and after another second the fossil is
            // hidden again.
            Assert.False(GameManager.Instance.uiManager.uiInventory.IsOpen);
            Assert.False(fossil.gameObject.activeSelf);
        }

        static Renderer Renderer(string name, Transform page)
        {
            // Each renderer gets its own material so Assert.Same can tell which material the
            // museum assigned.
            var renderer = Make(name, page).AddComponent<MeshRenderer>();
            renderer.sharedMaterial = new Material((Shader)null);
            return renderer;
        }

        [Fact]
        public void TheMuseumPagesThroughItsCollectionsShowsTheCollectedPiecesAndPaysItsReward()
        {
            var museum = Wired<MuseumUI>("Museum");
            var root = (RectTransform)Host.Get(museum, "interactionRoot");
            var found = ScriptableObject.CreateInstance<FossilDefinition>();
            found.id = "Found";
            found.collection = "Shells";
            var missing = ScriptableObject.CreateInstance<FossilDefinition>();
            missing.id = "Missing";
            missing.collection = "Shells";
            Material active = new Material((Shader)null) { name = "active" }, inactive = new Material((Shader)null) { name = "inactive" };
            var pieces = new List<MuseumPiece>();
            // Three pages under the root, but only Shells gets pieces: one unlocked, one still
            // locked.
            foreach (var name in new[] { "Shells", "Bones", "Teeth" })
            {
                var page = Make(name, root);
                if (name != "Shells") continue;
                foreach (var fossil in new[] { found, missing })
                    pieces.Add(new MuseumPiece { fossilReference = fossil, objRenderers = new Renderer[] { Renderer(fossil.id, page.transform) }, activeMaterial = active, inactiveMaterial = inactive });
            }
            Host.Set(museum, "museumPieces", pieces.ToArray());
            Host.Set(museum, "rewardValue", 100);
            // Each page is 500 wide and moves in 0.2 s; the 0.3 s runs below let each move finish.
            Host.Set(museum, "distance", 500f);
            Host.Set(museum, "pageMoveTime", 0.2f);
            var left = (Button)Host.Get(museum, "leftButton");
            var right = (Button)Host.Get(museum, "rightButton");
            Host.Play();
            found.UnLock();

            museum.Show();
            Assert.Same(active, pieces[0].objRenderers[0].sharedMaterial);
            Assert.Same(inactive, pieces[1].objRenderers[0].sharedMaterial);
            // On the first page the left button is disabled.
            Assert.False(left.interactable);
            foreach (var button in new[] { left, right, right, right })
            {
                button.onClick.Invoke();
                Host.Run(0.3f);
            }
            // The presses end on the last of the three pages, two widths of 500 to the left at
            // -1000, where right is disabled.
            Assert.Equal(-1000f, root.anchoredPosition.x, 3);
            Assert.False(right.interactable);

            museum.AddFossilToCollect();
            // With the pieces counted, the reward window opens, and ReceiveReward pays
            // rewardValue, 100.
            museum.CheckFossilCollection();
            Assert.True(((GameObject)Host.Get(museum, "rewardWindow")).activeSelf);
            museum.ReceiveReward();
            Assert.Equal(100d, CurrencyManager.Currency);
        }

        [Fact]
        public void TheCanvasReactsToCapacityKeysMagnetZoneCompletionAndPickaxe()
        {
            var canvas = Wired<CanvasManager>("Canvas");
            var museum = (MuseumUI)Host.Get(canvas, "museum");
            // The canvas's museum needs its page root and buttons before Play.
            Host.Set(museum, "interactionRoot", Make("Pages").AddComponent<RectTransform>());
            foreach (var button in new[] { "leftButton", "rightButton", "backButton" }) Host.Set(museum, button, Make(button).AddComponent<Button>());
            Host.Play();
            var animator = (Animator)Host.Get(canvas, "capacityAnimator");

            // The ?. calls do nothing if no one is subscribed, and the assertion after each one
            // would then fail.
            Building_StackCapacity.OnStackCapacityChanged?.Invoke(2);
            Assert.Equal("PumpCapacity", animator.CurrentState);
            Zone.OnZoneKeyCountChanged?.Invoke(1, 3);
            Assert.True(((GameObject)Host.Get(canvas, "keyCollectedUIObj")).activeSelf);
            Miner.OnMagnetBoostStarted?.Invoke(10);
            // A magnet boost hides the joystick until the Magnet buff ends.
            Assert.False(((GameObject)Host.Get(canvas, "joystickObj")).activeSelf);
            Miner.OnBuffEnded?.Invoke(SpecialEffectType.Magnet);
            Assert.True(((GameObject)Host.Get(canvas, "joystickObj")).activeSelf);
            Zone.OnPctOfBlocksChanged?.Invoke(0.25f);
            Host.Run(0.5f);
            // The half second lets the completion display update; the space before "%" is removed
            // so either form passes.
            Assert.Equal("Explored 25.00%", ((TMP_Text)Host.Get(canvas, "zoneCompletionText")).text.Replace(" %", "%"));
            Assert.Equal(0.25f, ((Image)Host.Get(canvas, "zoneCompletionFillImg")).fillAmount, 3);
            Building_ToolUpgrade.OnLevelSet?.Invoke(2);
            // Level 2 is shown padded to three digits.
            Assert.Equal("NV. 002", ((TMP_Text)Host.Get(canvas, "pickaxeLevelTxt")).text);
        }

        [Fact]
        public void OreCountsVisualsBuffVisualLoaderAndTapToPlayFollowTheGame()
        {
            var counts = Wired<OreCollectedOnUI>("Counts");
            Host.Set(counts, "oreTable", table);
            var viewPrefab = Host.Prefab(Make("View"));
            viewPrefab.AddComponent<RectTransform>();
            var viewScript = viewPrefab.AddComponent<OreCollectedView>();
            viewScript.oreImage = Make("Image", viewPrefab.transform).AddComponent<Image>();
            viewScript.quantityText = Make("Quantity", viewPrefab.transform).AddComponent<TextMeshProUGUI>();
            Host.Set(counts, "oreCountHudPrefab", viewPrefab);
            var total = Wired<SimpleOreCollectedOnUI>("Total");
            ((OreCollectedView)Host.Get(total, "oreView")).quantityText = Make("TotalText").AddComponent<TextMeshProUGUI>();
            var visuals = Wired<VisualUpdater>("Visuals");
            var pickaxes = new[] { Make("Pick0"), Make("Pick1") };
            Host.Set(visuals, "levelPickaxes", pickaxes);
            Host.Set(visuals, "levelsPerPickaxe", 2);
            // The overlay's scale is the stack size scaled by these factors: (4, 2, 6) becomes (2,
            // 1, 3).
            Host.Set(visuals, "stackSizes", new Vector3(0.5f, 0.5f, 0.5f));
            var speedFx = Make("SpeedFx");
            speedFx.SetActive(false);
            Host.Set(visuals, "buffObjects", new List<SpecialEffectAndObject> { new SpecialEffectAndObject { SpecialEffectType = SpecialEffectType.Speed, ReferencedObject = speedFx } });
            MinerScene.Miner(new Vector3(0, 0, -20));
            var speed = Make("Speed").AddComponent<Building_SpeedBoost>();
            Host.Set(speed, "speedMultiplier", 2f);
            Host.Set(speed, "buffTime", 2);
            var stick = Wired<FloatingJoystick>("Stick");
            Host.Set(Make("Input").AddComponent<JoystickInputManager>(), "joystick", stick);
            var loader = Wired<ScreenLoader>("Loader");
            ((Slider)Host.Get(loader, "slider")).value = 1;
            Host.Set(loader, "speed", 0.5f);
            var tap = Make("Tap").AddComponent<TapToPlay>();
            Host.Play();

            // Gold twice and Stone once, then one Stone removed: Gold shows 2 and stays visible,
            // Stone drops to 0 and hides, and the total shows 2.
            foreach (var ore in new[] { "Gold", "Stone", "Gold" }) Miner.OnOreCollected(ore);
            Miner.OnOreRemoved("Stone");
            var views = Object.FindObjectsOfType<OreCollectedView>(true);
            Assert.Contains(views, v => v.quantityText.text == "2" && v.gameObject.activeSelf);
            Assert.Contains(views, v => v.quantityText.text == "0" && !v.gameObject.activeSelf);
            Assert.Equal("2", ((OreCollectedView)Host.Get(total, "oreView")).quantityText.text);

            Assert.True(pickaxes[0].activeSelf);
            // With two levels per pickaxe, level 3 is expected to show the second model and hide
            // the first.
            Building_ToolUpgrade.OnLevelSet(3);
            Assert.True(pickaxes[1].activeSelf && !pickaxes[0].activeSelf);
            Miner.OnStackSizeChanged(new Vector3(4, 2, 6));
            Assert.Equal(new Vector3(2, 1, 3), ((Transform)Host.Get(visuals, "stackFullOverlay")).localScale);

            Host.Run(0.6f);
            Assert.False(loader.gameObject.activeSelf);

            speed.GiveBoost();
            Assert.True(speedFx.activeSelf);
            // Past the two-second buff the speed effect is hidden again.
            Host.Run(2.1f);
            Assert.False(speedFx.activeSelf);

            bool tapped = false;
            System.Action onTap = () => tapped = true;
            TapToPlay.OnTapped += onTap;
            // The first press on the joystick fires OnTapped and hides the tap prompt.
            stick.OnPointerDown(new UnityEngine.EventSystems.PointerEventData());
            TapToPlay.OnTapped -= onTap;
            Assert.True(tapped);
            Assert.False(tap.gameObject.activeSelf);
        }

        [Fact]
        public void TheLetterTakesTheGameAndGivesItBackOnTheFirstTouch()
        {
            var joystick = Wired<FloatingJoystick>("Stick");
            var game = Make("Game").AddComponent<GameScreen>();
            var letter = Make("Letter").AddComponent<LetterPopup>();
            Host.Set(letter, "joystick", joystick);
            Make("Pages").AddComponent<UI.PageFramework.PageController>();
            Host.Play();
            Host.Step();
            // Before the letter is dismissed the music is muted, player input is off and the game
            // screen is hidden.
            Assert.True(AudioLayerHandler.Instance.MusicMuted);
            Assert.False(PlayerInput.Instance.IsActive);
            Assert.False(game.gameObject.activeSelf);
            letter.Activate();
            Assert.Equal(BarkBox.LetterPopup, BarkSystem.Instance.LastBark.Box);

            joystick.OnPointerDown(new UnityEngine.EventSystems.PointerEventData());
            Host.Step();
            // Assert.False on a Unity object uses its bool conversion, which is false once the
            // object has been destroyed.
            Assert.False(letter);
            Assert.True(PlayerInput.Instance.IsActive);
            Assert.False(AudioLayerHandler.Instance.MusicMuted);
            Assert.True(game.gameObject.activeSelf);
            Assert.True(QuestManager.Instance.IntroFinished);
        }

        [Fact]
        public void TheTutorialFollowsMiningSellingAndUpgradingShowsItsPlacesAndKeepsItsLastPanelOnce()
        {
            var tutorial = Wired<TutorialManager>("Tutorial");
            Host.Set(tutorial, "easyOresName", "Stone");
            Host.Set(tutorial, "easyOresQty", 2);
            Host.Set(tutorial, "hardOresName", "Gold");
            Host.Set(tutorial, "hardOresQty", 1);
            Host.Set(tutorial, "timeShowingOreBuyer", 1f);
            Host.Set(tutorial, "timeShowingToolUpgrader", 1f);
            // Reads one of the tutorial's step panels by field name.
            GameObject Step(string name) => (GameObject)Host.Get(tutorial, name);
            var buyerCamera = (CinemachineVirtualCamera)Host.Get(tutorial, "oreBuyerCamera");
            var upgraderCamera = (CinemachineVirtualCamera)Host.Get(tutorial, "toolUpgraderCamera");
            Wired<MiningCameraChanger>("Cameras");
            var blocks = new[] { MinerScene.Block(table, "Stone", new Vector3(0, 0, 1)), MinerScene.Block(table, "Gold", new Vector3(2, 0, 1)) };
            var miner = MinerScene.Miner(new Vector3(0, 0, -1));
            MinerScene.OreBuyer(new Vector3(10, 0, -10));
            var upgrader = MinerScene.Upgrader<Building_ToolUpgrade>(new Vector3(20, 0, -10));
            upgrader.type = BuildingType.PickAxe;
            Host.Set(upgrader, "pickaxeTable", MinerScene.Pickaxes());
            Host.Set(upgrader, "upgradeText", Make("UpgradeText").AddComponent<TextMeshProUGUI>());
            void Go(Vector3 to)
            {
                miner.transform.position = to;
                Host.Run(0.1f);
            }
            Host.Play();
            Host.Step();
            Assert.True(Step("easyOresObj").activeSelf);

            foreach (var block in blocks)
            {
                // Stands 2 units in front of each block, where the miner can strike it.
                Go(block.transform.position - new Vector3(0, 0, 2));
                // Each strike is followed by a step through the loop's increment; three strikes
                // per block, then the dropped ores are picked up.
                for (int strike = 0; strike < 3; strike++, Host.Step())
                    miner.GetComponentInChildren<MinerAnimationEvents>().Mine();
                WalkOverOres(miner);
            }
            Assert.True(Step("tutorial3Obj").activeSelf);
            // Showing the buyer raises its camera to priority 11 for timeShowingOreBuyer, 1 s,
            // then drops it to 0.
            Assert.Equal(11, buyerCamera.Priority);
            Host.Run(1f);
            Assert.Equal(0, buyerCamera.Priority);

            Go(new Vector3(10, 0, -10));
            Host.Run(0.5f);
            Assert.True(Step("tutorial4Obj").activeSelf);
            Assert.Equal(11, upgraderCamera.Priority);
            Go(new Vector3(20, 0, -10));
            // Two seconds at the upgrader buy the first pickaxe level, which ends the tutorial.
            Host.Run(2f);
            Assert.Equal(1, upgrader.currentLevel);
            Assert.True(TutorialManager.TutorialIsFinished);
            Assert.True(Step("tutorial5Obj").activeSelf);
            tutorial.CompleteOnboarding();
            Assert.False(Step("tutorial5Obj").activeSelf);

            Host.Reset(Host.DataPath);
            tutorial = Wired<TutorialManager>("Tutorial");
            Host.Play();
            // After the restart the first panel stays hidden, because the finished tutorial was
            // saved.
            Assert.False(((GameObject)Host.Get(tutorial, "easyOresObj")).activeSelf);
        }

        [Fact]
        public void CamerasSwitchOnTheTerrainTakeEditedValuesConfineAndShakeOnHits()
        {
            var changer = Wired<MiningCameraChanger>("Cameras");
            var close = (CinemachineVirtualCamera)Host.Get(changer, "closeCamera");
            var far = (CinemachineVirtualCamera)Host.Get(changer, "farCamera");
            close.gameObject.AddComponent<CinemachineConfiner>();
            far.gameObject.AddComponent<CinemachineConfiner>();
            var slider = Make("FieldOfView").AddComponent<Slider>();
            slider.maxValue = 90;
            Host.Set(changer, "farCameraSliders", new[] { slider });
            var field = Make("FieldOfView").AddComponent<TMP_InputField>();
            Host.Set(changer, "farCameraInputFields", new[] { field });
            var shaker = Make("Shaker").AddComponent<ScreenShaker>();
            far.gameObject.AddComponent<CinemachineBasicMultiChannelPerlin>();
            // Only the far camera is shaken, with gain 3 for 0.5 s, and only on block hits.
            Host.Set(shaker, "shakingCameras", new[] { far });
            Host.Set(shaker, "intensity", 3f);
            Host.Set(shaker, "time", 0.5f);
            Host.Set(shaker, "hittingBlocks", true);
            var follower = Make("Follower");
            follower.SetActive(false);
            // The follower starts inactive so that its move to the followed transform happens when
            // it is enabled at the end.
            Host.Set(follower.AddComponent<FollowOnEnable>(), "followed", far.transform);
            far.transform.position = new Vector3(1, 2, 3);
            var block = MinerScene.Block(table, "Gold", Vector3.zero);
            Host.Play();

            // Leaving the mining area switches to the far camera: priority 10 against 0.
            MiningTerrainTrigger.OnPlayerExit();
            Assert.Same(far, MiningCameraChanger.CurrentCamera);
            Assert.Equal((10, 0), (far.Priority, close.Priority));
            // Links the slider and input field to the far camera's lens, so setting them changes
            // its field of view.
            changer.UpdateCameraValues();
            slider.value = 75;
            Assert.Equal(75f, far.m_Lens.FieldOfView);
            // A cleared field keeps the value it had
            field.text = "60";
            field.text = "";
            Assert.Equal(60f, far.m_Lens.FieldOfView);
            var bounds = Make("Bounds").AddComponent<BoxCollider>();
            // The entered volume becomes the far camera's confiner bounds.
            ConfinerBoundingChanger.OnPlayerEnter(bounds);
            Assert.Same(bounds, far.GetComponent<CinemachineConfiner>().m_BoundingVolume);
            MiningTerrainTrigger.OnPlayerEnter();
            Assert.Same(close, MiningCameraChanger.CurrentCamera);
            // The half second lets the camera switch back to close finish.
            Host.Run(0.5f);

            var perlin = far.GetComponent<CinemachineBasicMultiChannelPerlin>();
            block.GetHit(1, Vector3.zero, Vector3.up);
            // A hit sets the far camera's noise gain to the intensity, 3; after 0.6 s, past the
            // 0.5 s shake time, it is back to 0.
            Assert.Equal(3f, perlin.m_AmplitudeGain);
            Host.Run(0.6f);
            Assert.Equal(0f, perlin.m_AmplitudeGain);

            follower.SetActive(true);
            // Enabling the follower moves it onto the far camera's position, (1, 2, 3).
            Assert.Equal(new Vector3(1, 2, 3), follower.transform.position);
        }
    }
}
