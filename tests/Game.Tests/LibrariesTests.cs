/*
 * Checks general helper extensions (arrays, strings, textures, renderers, rect transforms) and
 * several scene components: GUI controls, the splash sequence, the progress bar, the touch
 * visualizer, the prefs-backed data manager, menus with map picking, and the demolition shooter
 * and wrecking ball. Each test builds objects with Make or Wired, writes serialized fields by name
 * with Host.Set, starts the scene with Host.Play, then advances frames with Host.Step, Host.Run or
 * Host.RunUntil before asserting. Input is set on the Host before a step, so a press and its
 * release take separate steps. Static hooks changed by a test are put back in finally blocks so
 * they do not leak into later tests.
 */
using System.Linq;
using Bravotec;
using Bravotec.ProgressBar;
using Bravotec.ProgressBar.ProgressIcon;
using CraftingAnims;
using MoreMountains.NiceVibrations;
using SytaVex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ValtaRio.Demolition;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Make and Wired come from the SceneTest base, since nothing else in scope declares them.
    /// </summary>
    public class LibrariesTests : SceneTest
    {
        [Fact]
        public void ArrayHelpersShuffleKeepItemsAndRemoveByIndexOrDisabled()
        {
            // Random must return a reordered copy and leave the source as it was. The NotEqual
            // check relies on at least one of the eight items moving, and sorting the copy proves
            // no item was lost or duplicated.
            var items = new[] { 1, 2, 3, 4, 5, 6, 7, 8 };
            var copy = items.Random();
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8 }, items);
            Assert.NotEqual(items, copy);
            Assert.Equal(items, copy.OrderBy(i => i));
            // RandomSelf shuffles in place and returns the same array, so it works on a clone and
            // items keeps its order for the RemoveAt check below.
            var self = (int[])items.Clone();
            Assert.Same(self, self.RandomSelf());
            Assert.Equal(items, self.OrderBy(i => i));
            // Empty and single-item arrays have nothing to swap and come back as they are.
            Assert.Empty(new int[0].RandomSelf());
            Assert.Equal(new[] { 9 }, new[] { 9 }.Random());
            // RemoveAt(2) drops the element at index 2, the value 3, and the result keeps the
            // other seven in order.
            Assert.Equal(new[] { 1, 2, 4, 5, 6, 7, 8 }, items.RemoveAt(2));

            // RemoveDisable keeps the array length: the component whose GameObject is inactive is
            // replaced by null at its slot instead of being removed. Host.Play runs first so both
            // objects are live in the scene.
            var shown = Make("shown").AddComponent<Map>();
            var hidden = Make("hidden").AddComponent<Map>();
            hidden.gameObject.SetActive(false);
            Host.Play();
            Assert.Equal(new[] { shown, null }, new[] { shown, hidden }.RemoveDisable());
        }

        [Fact]
        public void TextHelpersFormatColoursWordsNumbersAndTimes()
        {
            // Six hex digits read as red, green and blue, and alpha comes out as 1.
            Assert.Equal(new Color(1f, 0f, 0f, 1f), "FF0000".ToColor());
            // Only the first letter ends up upper case and the rest lower case, whatever the input
            // casing.
            Assert.Equal("Hello", "hELLO".ToCapitalize());
            // A space goes before an upper-case letter that follows a lower-case one and the first
            // letter keeps its case. A run of capitals such as HPBar is left unsplit.
            Assert.Equal("max Health Points", "maxHealthPoints".AddSpacesToSentence());
            Assert.Equal("HPBar", "HPBar".AddSpacesToSentence());
            // EnumToString also spaces the words but upper-cases each word's first letter, so a
            // lower-case start is capitalised too.
            Assert.Equal("Max Health", "MaxHealth".EnumToString());
            Assert.Equal("Max Health Points", "maxHealthPoints".EnumToString());
            // An empty input yields an empty result instead of failing on a missing first
            // character.
            Assert.Equal("", "".ToCamelCase());
            // Below 1000 the number is printed plain. Thousands, millions and billions get K, M
            // and B, a single decimal is kept only when it is not zero (1500 gives 1.5K, 2000
            // gives 2K), and the sign is kept.
            Assert.Equal(new[] { "999", "1.5K", "2K", "2M", "1.2B", "-1.5K" },
                new[] { 999, 1500, 2000, 2000000, 1200000000, -1500 }.Select(n => n.ToStringWithSuffix()));
            // ToDisplay groups digits in threes with commas and keeps the minus sign.
            Assert.Equal(new[] { "12", "1,000", "-100,000" }, new[] { 12, 1000, -100000 }.Select(n => n.ToDisplay()));
            // 3725.5 seconds is 62 minutes and 5.5 seconds. The expected 02:05:50 shows minutes
            // wrapped at 60, then seconds, then hundredths of a second.
            Assert.Equal("02:05:50", 3725.5f.ToStringTime());
        }

        [Fact]
        public void TextureSpriteRendererAndRectHelpersCopyAndChangeTheirTargets()
        {
            // Pixels left unset are expected as transparent black, (0, 0, 0, 0).
            var texture = new Texture2D(2, 2);
            texture.SetPixel(0, 0, Color.red);
            texture.SetPixel(1, 1, new Color(1f, 0f, 0f, 0.5f));
            // Duplicate gives an ARGB32 texture with the same pixels. DuplicateReadable must also
            // return identical pixels.
            var copy = texture.Duplicate();
            Assert.Equal(TextureFormat.ARGB32, copy.format);
            Assert.Equal(texture.GetPixels(), copy.GetPixels());
            Assert.Equal(texture.GetPixels(), texture.DuplicateReadable().GetPixels());
            // The half-transparent red at (1, 1) is replaced too and ends as opaque green, so the
            // match does not need equal alpha and the new colour's alpha is written. GetPixels
            // lists rows from the bottom: (0,0), (1,0), (0,1), (1,1).
            copy.ReplaceColor(Color.red, Color.green);
            Assert.Equal(new[] { Color.green, new Color(0, 0, 0, 0), new Color(0, 0, 0, 0), Color.green }, copy.GetPixels());
            // The sprite copy gets its own texture, and its pivot is the rect centre, (1, 1) in
            // pixels for a 2 by 2 rect, even though the source sprite had a zero pivot.
            var sprite = Sprite.Create(texture, new Rect(0, 0, 2, 2), Vector2.zero, 50f).Duplicate();
            Assert.NotSame(texture, sprite.texture);
            Assert.Equal(new Vector2(1, 1), sprite.pivot);

            var renderer = Make("r").AddComponent<MeshRenderer>();
            var shared = new Material(new Shader()) { color = Color.white };
            // Both slots share one white material, which lets the test see whether the helpers
            // touch the shared asset.
            renderer.sharedMaterials = new[] { shared, shared };
            // SetColor after SetOpacity keeps the 0.25 alpha and only changes red, green and blue.
            // The shared material stays white, so both helpers work on the renderer's own material
            // instance.
            renderer.SetOpacity(0.25f);
            renderer.SetColor(Color.red);
            Assert.Equal(new Color(1, 0, 0, 0.25f), renderer.material.color);
            Assert.Equal(0.25f, renderer.GetOpacity());
            Assert.Equal(Color.white, shared.color);
            var gold = new Material(new Shader());
            // ChangeAllMaterial puts the given material into every slot of sharedMaterials, here
            // both of them.
            renderer.ChangeAllMaterial(gold);
            Assert.All(renderer.sharedMaterials, m => Assert.Same(gold, m));

            var rect = Make("rect").AddComponent<RectTransform>();
            // Left and bottom are written into offsetMin as they are, while right and top go into
            // offsetMax negated. Positive values therefore inset the rect from each edge.
            rect.SetLeft(5);
            rect.SetRight(6);
            rect.SetTop(7);
            rect.SetBottom(8);
            Assert.Equal(new Vector2(5, 8), rect.offsetMin);
            Assert.Equal(new Vector2(-6, -7), rect.offsetMax);
        }

        /// <summary>
        /// GUI coordinates grow downward from the top while screen coordinates grow upward from the
        /// bottom, hence Screen.height minus guiY. The button is held for one step and released in
        /// the next so the control sees a press and a release in separate frames.
        /// </summary>
        static void Click(float x, float guiY)
        {
            Host.SetMouse(new Vector2(x, Screen.height - guiY));
            Host.SetMouseButton(0, true);
            Host.Step();
            Host.SetMouseButton(0, false);
            Host.Step();
        }

        [Fact]
        public void GuiControlsToggleCarryingAndResetIt()
        {
            var controls = Wired<GUIControls>("gui");
            Host.Play();
            // A click at (100, 80) sets carrying and one at (100, 40) clears it. (500, 80) hits
            // neither, so the flag keeps its last value.
            Click(100, 80);
            Assert.True(controls.crafterController.isCarrying);
            Click(100, 40);
            Assert.False(controls.crafterController.isCarrying);
            Click(100, 80);
            Assert.True(controls.crafterController.isCarrying);
            Click(500, 80);
            Assert.True(controls.crafterController.isCarrying);
        }

        [Fact]
        public void SplashShowsEachLogoForItsTimeThenTheLoaderSavesAndLoadsTheFirstScene()
        {
            var splash = Make("splash").AddComponent<SplashScreenController>();
            // Each tuple is a logo's fade duration and its display duration. The logos start
            // inactive so the controller has to turn them on one at a time.
            var logos = new[] { (0.5f, 1f), (0.5f, 1f), (0f, 0.3f) }.Select((times, i) =>
            {
                var logo = Make("logo" + i).AddComponent<SplashLogo>();
                Host.Set(logo, "canvas", logo.gameObject.AddComponent<CanvasGroup>());
                Host.Set(logo, "fadeDuration", times.Item1);
                Host.Set(logo, "duration", times.Item2);
                logo.gameObject.SetActive(false);
                return logo;
            }).ToList();
            var loader = Make("loader");
            Host.Set(splash, "splashLogos", logos);
            Host.Set(splash, "secondsAfterLogosToLoad", 1f);
            Host.Set(splash, "startingSceneIndex", 3);
            Host.Set(splash, "screenLoader", loader);
            int shown = 0;
            // The callback is static, so it is reset in finally to stop the counter surviving into
            // other tests.
            SplashScreenController.OnAllLogosShowed = () => shown++;
            try
            {
                Host.Play();
                // The checks fall at 1.0, 2.1, 4.15, 5.05 and 5.55 seconds. If each logo takes a
                // fade in, its duration and a fade out (2 s, 2 s, 0.3 s), the last logo ends at
                // 4.3 s and the one-second wait ends at 5.3 s, which lies between the last two
                // checks.
                Host.Run(1f);
                Assert.True(logos[0].gameObject.activeSelf && !logos[1].gameObject.activeSelf && !loader.activeSelf);
                Assert.Equal(1f, logos[0].GetComponent<CanvasGroup>().alpha);
                Host.Run(1.1f);
                Assert.True(!logos[0].gameObject.activeSelf && logos[1].gameObject.activeSelf);
                Host.Run(2.05f);
                Assert.True(!logos[1].gameObject.activeSelf && logos[2].gameObject.activeSelf);
                Assert.Equal(1f, logos[2].GetComponent<CanvasGroup>().alpha);
                Host.Run(0.9f);
                Assert.Equal(0, shown);
                Assert.False(loader.activeSelf);
                Host.Run(0.5f);
                Assert.Equal(1, shown);
                Assert.True(loader.activeSelf);
                // Finishing the sequence shows the loader object, stores 1 under USER_DATA_SAVED
                // and requests scene index 3, which the host records as the string "3".
                Assert.Equal(1, PlayerPrefs.GetInt("USER_DATA_SAVED"));
                Assert.Equal(new[] { "3" }, Host.SceneLoadRequests);
            }
            finally { SplashScreenController.OnAllLogosShowed = null; }
        }

        [Fact]
        public void ProgressBarLaysOutLabelsAndAnimatesToTheNextLevelOrCompletesFromAnyLevel()
        {
            var bar = Make("bar").AddComponent<ProgressBarController>();
            var layout = Make("layout").AddComponent<RectTransform>();
            // The 700-wide layout holds seven icons, so each icon is sized 100 by 80. The last
            // icon is the one checked.
            layout.sizeDelta = new Vector2(700, 80);
            var icons = Enumerable.Range(0, 7).Select(i =>
            {
                var icon = Make("icon" + i).AddComponent<RectTransform>().gameObject.AddComponent<ProgressionIcon>();
                var image = Make("image", icon.transform).AddComponent<Image>();
                Make("label", image.transform).AddComponent<TextMeshProUGUI>();
                Host.Set(icon, "icon", image);
                Host.Set(icon, "currentIcon", Make("current", icon.transform));
                Host.Set(icon, "completedIcon", Make("completed", icon.transform));
                Host.Set(icon, "completedColor", Color.green);
                return icon;
            }).ToList();
            var fill = Make("fill").AddComponent<Image>();
            Host.Set(bar, "progressionIcons", icons);
            Host.Set(bar, "horizontalLayout", layout.gameObject.AddComponent<HorizontalLayoutGroup>());
            Host.Set(bar, "fill", fill);
            Host.Set(bar, "animationDuration", 0.5f);
            Host.Play();
            GameObject Part(int i, string name) => icons[i].transform.Find(name).gameObject;
            string Label(int i) => icons[i].GetComponentInChildren<TextMeshProUGUI>(true).text;

            // After Setup(5, 3, 3) icon 1 is marked current and labels start at "1". Animating to
            // 4 completes icon 1, tints its image with completedColor, makes icon 2 current and
            // fills 2 of the 7 segments.
            bar.Setup(5, 3, 3);
            Assert.Equal(new Vector2(100, 80), ((RectTransform)icons[6].transform).sizeDelta);
            Assert.Equal("1", Label(0));
            Assert.True(Part(1, "current").activeSelf);
            int finished = 0, completed = 0;
            bar.OnFinishBarAnimation = () => finished++;
            bar.OnBarCompleted = () => completed++;
            bar.AnimateNextLevel(4, 3);
            // A full second covers the 0.5 s animation, so the finish callback has fired exactly
            // once.
            Host.Run(1f);
            Assert.Equal(2f / 7f, fill.fillAmount, 4);
            Assert.True(Part(1, "completed").activeSelf && !Part(1, "current").activeSelf);
            Assert.Equal(Color.green, ((Image)Host.Get(icons[1], "icon")).color);
            Assert.True(Part(2, "current").activeSelf);
            Assert.Equal(1, finished);

            bar.Setup(5, 7, 8);
            Assert.Equal(Enumerable.Range(1, 7).Select(n => n.ToString()), Enumerable.Range(0, 7).Select(Label));
            // Two calls in the same frame from the last label report completion once and leave the
            // finish count at 1, so the completing path does not raise OnFinishBarAnimation.
            bar.AnimateNextLevel(9, 7);
            bar.AnimateNextLevel(9, 7);
            Host.Step();
            Assert.Equal(1, completed);
            Assert.Equal(1, finished);

            // Each of these advances runs to its end, which adds two finishes for a total of 3.
            // The labels still read 1 to 7 afterwards.
            foreach (int level in new[] { 1, 4 })
            {
                bar.Setup(5, level, level);
                bar.AnimateNextLevel(level + 1, level);
                Host.Run(1f);
            }
            Assert.Equal(3, finished);
            Assert.Equal("3", Label(2));

            // The bar advances to its last icon, and from a fake level below the chapter's
            bar.Setup(5, 5, 5);
            // Three advances from level 5 plus the one from below bring the finish count from 3 to
            // 7, so each of them animates to the end.
            for (int step = 0; step < 3; step++)
            {
                bar.AnimateNextLevel(6, 5);
                Host.Run(1f);
            }
            bar.Setup(5, 9, 2);
            bar.AnimateNextLevel(3, 9);
            Host.Run(1f);
            Assert.Equal(7, finished);
            var star = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            // An icon's own Setup puts the given sprite on its icon Image.
            icons[0].Setup(star);
            Assert.Same(star, ((Image)Host.Get(icons[0], "icon")).sprite);
        }

        [Fact]
        public void TouchVisualizerShowsAFingerPerTouchOrTheHandAndHidesThemOnRelease()
        {
            var visualizer = Wired<TouchVisualizer>("visualizer");
            // With ClickSimFrameCount at 2, the finger from a mouse click is still visible on the
            // step after the release and is gone after another 0.05 s.
            visualizer.ClickSimFrameCount = 2;
            var canvas = visualizer.visualizerCanvas.transform;
            Host.Play();
            // Each touch gets its own child under the visualizer canvas, in touch order, and each
            // child sits at its touch's position.
            Host.SetTouches(new Touch { position = new Vector2(10, 20), phase = TouchPhase.Began },
                new Touch { position = new Vector2(30, 40), phase = TouchPhase.Moved });
            Host.Step();
            Assert.Equal(2, canvas.childCount);
            Assert.Equal(new Vector3(30, 40, 0), canvas.GetChild(1).position);
            Assert.True(canvas.GetChild(0).gameObject.activeSelf && canvas.GetChild(1).gameObject.activeSelf);
            // With no touches the fingers are deactivated but stay as children, so GetChild still
            // finds them.
            Host.SetTouches();
            Host.Step();
            Assert.False(canvas.GetChild(0).gameObject.activeSelf || canvas.GetChild(1).gameObject.activeSelf);

            Host.SetMouse(new Vector2(50, 60));
            Host.SetMouseButton(0, true);
            Host.Step();
            Host.SetMouseButton(0, false);
            Host.Step();
            Assert.True(canvas.GetChild(0).gameObject.activeSelf);
            Assert.Equal(new Vector3(50, 60, 0), canvas.GetChild(0).position);
            Host.Run(0.05f);
            Assert.False(canvas.GetChild(0).gameObject.activeSelf);

            // isHand is static: while it is set, a press shows the Hand child and sets its
            // Animator's Pressed bool. It is cleared in finally.
            TouchVisualizer.isHand = true;
            try
            {
                Host.SetMouseButton(0, true);
                Host.Step();
                var hand = canvas.Find("Hand");
                Assert.True(hand.gameObject.activeSelf && hand.GetComponent<Animator>().GetBool("Pressed"));
            }
            finally { TouchVisualizer.isHand = false; }
        }

        [Fact]
        public void DataManagerKeepsTypedValuesPerPrefixAndVersionAcrossRuns()
        {
            // Before anything is stored, GetInt returns the given default, GetObject returns an
            // object with default fields and GetArray returns an empty array.
            var data = new ADataManager("shop_", 2);
            Assert.False(data.HasKey("coins"));
            Assert.Equal(7, data.GetInt("coins", 7));
            Assert.Equal(0, data.GetObject<Settings>("missing").level);
            Assert.Empty(data.GetArray<int>("missing"));
            data.SetInt("coins", 40);
            data.SetBool("music", true);
            data.SetFloat("volume", 0.5f);
            data.SetString("name", "Ana");
            data.SetObject("settings", new Settings { level = 3 });
            data.SetArray("maps", new[] { 2, 1 });
            // Same prefix but version 3. Its value stays apart from version 2's, which the
            // DeleteAll checks below rely on.
            var other = new ADataManager("shop_", 3);
            other.SetInt("coins", 1);
            // Values still read back after Host.Reset show that ForceSave wrote them to storage
            // that outlives the reset.
            data.ForceSave();

            Host.Reset(Host.DataPath);
            Assert.Equal(40, data.GetInt("coins"));
            Assert.True(data.GetBool("music"));
            Assert.Equal(0.5f, data.GetFloat("volume"));
            Assert.Equal("Ana", data.GetString("name"));
            Assert.Equal(3, data.GetObject<Settings>("settings").level);
            Assert.Equal(new[] { 2, 1 }, data.GetArray<int>("maps"));
            data.DeleteKey("name");
            Assert.False(data.HasKey("name"));
            // DeleteAll with no argument clears only this version's keys and leaves version 3's
            // coins. DeleteAll(true) removes those as well.
            data.DeleteAll();
            Assert.False(data.HasKey("coins"));
            Assert.Equal(1, other.GetInt("coins"));
            data.DeleteAll(true);
            Assert.False(other.HasKey("coins"));
        }

        /// <summary>
        /// Plain class with one public field, used to round-trip SetObject and GetObject.
        /// </summary>
        public class Settings { public int level; }

        [Fact]
        public void MenusShowAndHideThroughTheirButtonsAndMapsComeInOrderThenAtRandom()
        {
            var home = Wired<MenuHome>("home");
            var game = Wired<MenuGame>("game");
            var win = Wired<MenuWin>("win");
            var lose = Wired<MenuLose>("lose");
            game.gameObject.SetActive(false);
            var resources = Make("resources").AddComponent<ResourcesManager>();
            var maps = Enumerable.Range(0, 3).Select(i => Make("map" + i, resources.transform).AddComponent<Map>()).ToArray();
            // The first two GetMap calls return the maps in child order, and later calls pick at
            // random.
            resources.ignoreFirstMapRandom = 2;
            Host.Play();
            Host.Step();

            // Play hides home, shows the game menu and plays a selection haptic.
            home.bPlay.onClick.Invoke();
            Host.Step();
            Assert.True(!home.gameObject.activeSelf && game.gameObject.activeSelf);
            Assert.Equal("Haptic Selection", MMVibrationManager.Played.Last());
            game.bBack.onClick.Invoke();
            Assert.True(home.gameObject.activeSelf && !game.gameObject.activeSelf);
            // The remove-ads button is still visible after its click.
            home.bRemoveAds.onClick.Invoke();
            Assert.True(home.bRemoveAds.gameObject.activeSelf);
            int level = UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;
            // Both win's next and lose's retry request the active build index plus one, and both
            // menus end inactive.
            win.bNext.onClick.Invoke();
            lose.bRetry.onClick.Invoke();
            Assert.Equal(new[] { (level + 1).ToString(), (level + 1).ToString() }, Host.SceneLoadRequests);
            Assert.False(win.gameObject.activeSelf || lose.gameObject.activeSelf);

            Assert.Same(maps[0], resources.GetMap());
            Assert.Same(maps[1], resources.GetMap());
            // Thirty random picks reach all three maps, mapLast holds the last map returned, and
            // forceMap overrides the choice.
            var picked = Enumerable.Range(0, 30).Select(_ => resources.GetMap()).ToList();
            Assert.Equal(3, picked.Distinct().Count());
            Assert.Same(picked.Last(), resources.mapLast);
            resources.forceMap = maps[2];
            Assert.Same(maps[2], resources.GetMap());
        }

        [Fact]
        public void AThrownBallCrashesThePartItHitsTheCrashCascadesUpTheLayersAndCrashedPartsFadeOut()
        {
            // Tagging the camera MainCamera makes it Camera.main.
            Make("camera").AddComponent<Camera>().gameObject.tag = "MainCamera";
            // Host.Prefab turns the ball into a template, so thrown balls are instances of it.
            var ball = Host.Prefab(Make("ball"));
            ball.AddComponent<SphereCollider>().radius = 0.2f;
            ball.AddComponent<Rigidbody>().useGravity = false;
            var shooter = Make("shooter").AddComponent<TouchToShoot>();
            Host.Set(shooter, "ballGameObject", ball);
            Host.Set(shooter, "force", 100f);
            var building = Make("building").AddComponent<Demolitionable>();
            var parts = new DemolitionablePart[6];
            for (int i = 0; i < 6; i++)
            {
                var go = Make("part" + i, building.transform);
                go.layer = 8;
                // Six parts in three rows of two: x is 0 or 2 from i % 2, y is the row i / 2, and
                // all sit at z = 20 on layer 8.
                go.transform.position = new Vector3(i % 2 * 2, i / 2, 20);
                go.AddComponent<BoxCollider>();
                go.AddComponent<Rigidbody>().isKinematic = true;
                parts[i] = go.AddComponent<DemolitionablePart>();
            }
            Host.Set(building, "quantityLayers", 3);
            Host.Set(building, "layerStability", 100f);
            Host.Set(building, "partStability", 50f);
            Host.Set(building, "stabilityPerLayerBonus", 10f);
            Host.Set(building, "useStability", true);
            Host.Play();
            Host.Step();
            // Each part's stability is partStability 50 plus 10 for each layer above it: the
            // bottom row gets 70, the middle row 60 and the top row 50.
            Assert.Equal(new[] { 70f, 70f, 60f, 60f, 50f, 50f }, parts.Select(p => p.Stability));
            Assert.Equal(0f, building.DestroyedPercentage);

            // The screen centre aims straight down the camera's forward axis at part 0.
            Host.SetMouse(new Vector2(Screen.width / 2f, Screen.height / 2f));
            Host.SetMouseButton(0, true);
            Host.Step();
            Host.SetMouseButton(0, false);
            Assert.True(Host.RunUntil(() => parts[0].IsCrashed, 5f));
            Assert.Equal(10, parts[0].gameObject.layer);
            Host.Step();
            // A crashed part moves to layer 10. Part 0's crash also crashes the top row, parts 4
            // and 5, while the middle row stays up: three of six parts, hence 50 percent
            // destroyed.
            Assert.Equal(new[] { true, false, false, false, true, true }, parts.Select(p => p.IsCrashed));
            Assert.Equal(50f, building.DestroyedPercentage, 3);

            // After 1.2 s the crashed part 0 has faded out and been destroyed, while the uncrashed
            // part 1 still exists.
            parts[0].Collision(parts[2].gameObject);
            Host.Run(1.2f);
            Assert.True(parts[0] == null);
            Assert.False(parts[1] == null);
        }

        [Fact]
        public void TouchToShootThrowsABallAtWhatThePointerHits()
        {
            var camera = Make("camera").AddComponent<Camera>();
            camera.gameObject.tag = "MainCamera";
            // A 4 by 4 wall at z = 20 is the only collider, so only taps whose ray hits it can
            // throw.
            var wall = Make("wall").AddComponent<BoxCollider>();
            wall.transform.position = new Vector3(0, 0, 20);
            wall.size = new Vector3(4, 4, 1);
            var ball = Host.Prefab(Make("ball"));
            ball.AddComponent<Rigidbody>().useGravity = false;
            var shooter = Make("shooter").AddComponent<TouchToShoot>();
            Host.Set(shooter, "ballGameObject", ball);
            Host.Set(shooter, "force", 100f);
            Host.Play();
            void Tap(Vector2 at)
            {
                Host.SetMouse(at);
                Host.SetMouseButton(0, true);
                Host.Step();
                Host.SetMouseButton(0, false);
                Host.Step();
            }

            // The ball appears at (0, 0, 5), on the pointer ray in front of the camera, moving
            // toward +z with no sideways speed.
            Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
            var thrown = Object.FindObjectsOfType<Rigidbody>().Single();
            Assert.True((thrown.transform.position - new Vector3(0, 0, 5)).magnitude < 1e-3f);
            Assert.True(thrown.velocity.z > 0 && System.Math.Abs(thrown.velocity.x) < 1e-3f);
            // The bottom-left corner misses the wall, so no second ball is thrown.
            Tap(new Vector2(0, 0));
            Assert.Single(Object.FindObjectsOfType<Rigidbody>());

            // A tap on a touch screen also moves the mouse, and throws one ball
            var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
            foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Ended })
            {
                Host.SetTouches(new Touch { position = centre, phase = phase });
                Host.SetMouse(centre);
                Host.SetMouseButton(0, phase == TouchPhase.Began);
                Host.Step();
            }
            Host.SetTouches();
            // Two bodies in total: the first ball plus one from the touch, so the touch and its
            // mouse mirror are not both counted.
            Assert.Equal(2, Object.FindObjectsOfType<Rigidbody>().Length);
        }

        [Fact]
        public void WreckingBallSwingsOnceASwipeAndRecoversItsDragAtTheRespawn()
        {
            var wrecker = Make("wrecker").AddComponent<WreckingBallExample>();
            wrecker.gameObject.AddComponent<SphereCollider>();
            var rb = wrecker.gameObject.AddComponent<Rigidbody>();
            rb.useGravity = false;
            Host.Set(wrecker, "rb", rb);
            Host.Set(wrecker, "forcePower", 10f);
            Host.Play();
            // Press at the origin, then release 300 pixels to the right on the next step.
            void Swipe()
            {
                Host.SetMouse(Vector2.zero);
                Host.SetMouseButton(0, true);
                Host.Step();
                Host.SetMouse(new Vector2(300, 0));
                Host.SetMouseButton(0, false);
                Host.Step();
            }

            Swipe();
            // A horizontal swipe gives a strong downward velocity. A second swipe adds no further
            // downward speed.
            float swung = rb.velocity.y;
            Assert.True(swung < -50f);
            Swipe();
            Assert.True(rb.velocity.y >= swung);
            // A huge trigger tagged Respawn encloses the ball. After a second inside it, drag has
            // risen above 5 and a swipe swings the ball again.
            var respawn = Make("respawn").AddComponent<BoxCollider>();
            respawn.isTrigger = true;
            respawn.size = new Vector3(1000, 1000, 1000);
            respawn.gameObject.tag = "Respawn";
            Host.Run(1f);
            Assert.True(rb.drag > 5f);
            Swipe();
            Assert.True(rb.velocity.y < -50f);
        }
    }
}
