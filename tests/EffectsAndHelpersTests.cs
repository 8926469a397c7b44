/*
 * Drives the in-process game through simulated frames: each test sets up objects or settings,
 * advances time with Engine.Step or Engine.Run, then checks what camera frames, transforms,
 * colours, pools and panels show. Several tests use the running game's own scene objects, such as
 * Camera.main, Cloud0, Background, Ball.Instance and GameManager. The game is therefore started
 * before every test. Any global a test changes, such as Time.timeScale or endless mode, is put
 * back at the end. Private fields the tests need are written by reflection through Set.
 */
using System.Linq;
using System.Reflection;
using BraraNex.PoolManager;
using Colorful;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Camera effects, the BraraNex helpers, panels, decorations and endless mode.</summary>
    public class EffectsAndHelpersTests
    {
        /// <summary>
        /// xUnit makes a new instance of this class for each test, so this start runs before every
        /// test.
        /// </summary>
        public EffectsAndHelpersTests()
        {
            InProcessGame.Start();
        }

        /// <summary>
        /// Looks the field up on the target's runtime type, public or not. A wrong name makes
        /// GetField return null and SetValue then throws, so a renamed field fails the test at
        /// once.
        /// </summary>
        static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        /// <summary>
        /// Sums the absolute differences of the four channels. For example, (0,0,1,0.7) against
        /// (0.004,0,0.996,0.7) gives 0.008. Tests compare it with a small bound because an easing
        /// colour never lands exactly on its target.
        /// </summary>
        static float Off(Color a, Color b)
        {
            return Mathf.Abs(a.r - b.r) + Mathf.Abs(a.g - b.g) + Mathf.Abs(a.b - b.b) + Mathf.Abs(a.a - b.a);
        }

        /// <summary>
        /// Every scaler shares an 800x600 reference. In MatchWidthOrHeight mode, match 0 keeps the
        /// reference width and match 1 keeps the reference height.
        /// </summary>
        static CanvasScaler Scaler(CanvasScaler.ScreenMatchMode mode, float match)
        {
            var scaler = new GameObject("Scaler").AddComponent<CanvasScaler>();
            scaler.referenceResolution = new Vector2(800, 600);
            scaler.screenMatchMode = mode;
            scaler.matchWidthOrHeight = match;
            return scaler;
        }

        [Fact]
        public void TvVignetteAndVintageRenderThroughTheirMaterials()
        {
            var go = new GameObject("FX Camera", typeof(Camera));
            var vignette = go.AddComponent<TVVignette>();
            // The effect draws through the camera in the next frame, so each check follows one
            // Engine.Step.
            Engine.Step(Engine.frameTime);
            Camera camera = go.GetComponent<Camera>();
            Assert.Equal("Hidden/Colorful/TV Vignette", camera.lastFrame.material.shader.name);
            Assert.Equal(new Vector4(25, 0.2f, 0, 0), camera.lastFrame.material.GetVector("_Params"));
            // At Offset 1 the next frame has no material, so at this setting the vignette skips
            // its pass.
            vignette.Offset = 1;
            Engine.Step(Engine.frameTime);
            Assert.Null(camera.lastFrame.material);

            // The vignette is switched off so that only the vintage effect draws the frames
            // checked below.
            vignette.enabled = false;
            var vintage = go.AddComponent<VintageFast>();
            vintage.Filter = Vintage.InstragramFilter.Amaro;
            Engine.Step(Engine.frameTime);
            // Choosing a filter loads the lookup texture of the same name.
            Assert.Equal("Amaro", vintage.LookupTexture.name);
            // A texture set by hand is kept over the next frame while Filter stays the same.
            vintage.LookupTexture = new Texture2D(1, 1);
            Engine.Step(Engine.frameTime);
            Assert.NotEqual("Amaro", vintage.LookupTexture.name);
            // Filter None clears the lookup texture and leaves the frame without a material.
            vintage.Filter = Vintage.InstragramFilter.None;
            Engine.Step(Engine.frameTime);
            Assert.Null(vintage.LookupTexture);
            Assert.Null(camera.lastFrame.material);
            Object.Destroy(go);
        }

        [Fact]
        public void SlowTimeRestoresAfterRealSecondsAndIgnoresASecondCall()
        {
            Engine.Run(1.5f);
            Time.timeScale = 1.5f;
            // SlowTimeForSeconds(0.5, 1) sets timeScale to 0.5 for one second. The second call
            // arrives while the first still runs, so it is ignored and the scale stays 0.5 rather
            // than 0.2.
            BraraNex.App.SlowTimeForSeconds(0.5f, 1);
            BraraNex.App.SlowTimeForSeconds(0.2f, 1);
            Assert.Equal(0.5f, Time.timeScale);
            // After 0.9 s the slow-down still holds. After 1.05 s the scale is back to the 1.5 it
            // had before the call, so the restore falls between those two times.
            Engine.Run(0.9f);
            Assert.Equal(0.5f, Time.timeScale);
            Engine.Run(0.15f);
            Assert.Equal(1.5f, Time.timeScale);
            // Without a duration the new scale stays in place: two seconds later it is still 0.7.
            BraraNex.App.SlowTimeForSeconds(0.7f);
            Engine.Run(2);
            Assert.Equal(0.7f, Time.timeScale);
            Time.timeScale = 1.5f;
        }

        [Fact]
        public void ScreenMathsFollowTheScalerAndTheCamera()
        {
            // A point 20 units along world forward from the camera maps to the UI origin, which
            // holds while the camera faces +Z.
            Vector3 centre = Camera.main.transform.position + Vector3.forward * 20;
            var target = new GameObject("Target");
            target.transform.position = centre;
            CanvasScaler scaler = Scaler(CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 0);
            Assert.Equal(new Vector3(0, 0, 0), BraraNex.Utils.WorldToUI(target.transform, scaler));
            target.transform.position = centre + Vector3.right;
            Assert.True(BraraNex.Utils.WorldToUI(Camera.main, target.transform.position, scaler).x > 0);
            // The expected sizes imply a 1080x1920 screen. With match 0 the width stays 800 and
            // the height follows the screen ratio: 1920*800/1080 ≈ 1422.2. With match 1 the height
            // stays 600 and the width is 1080*600/1920 = 337.5. Expand returns the 800x600
            // reference unchanged.
            Assert.Equal(new Vector2(800, 1920 * 800 / 1080f), BraraNex.Utils.GetUGUISize(scaler));
            Assert.Equal(new Vector2(1080 * 600 / 1920f, 600), BraraNex.Utils.GetUGUISize(Scaler(CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 1)));
            Assert.Equal(new Vector2(800, 600), BraraNex.Utils.GetUGUISize(Scaler(CanvasScaler.ScreenMatchMode.Expand, 0)));

            // The mouse at (540, 480) is scaled by 800/1080 on both axes. So x 540 gives 400, and
            // y 480 gives 355.6, a quarter of 1422.2. Screen and UI positions therefore both count
            // from the bottom left.
            Input.SetMouse(false, new Vector2(540, 480));
            Assert.Equal(new Vector2(400, 1920 * 800 / 1080f / 4), BraraNex.UI.Utils.TouchToUGUI(scaler));
            // GetContainerSize agrees with GetUGUISize in the match modes. Expand, however, gives
            // the width-matched 800x1422.2, and Shrink gives the height-matched 337.5x600.
            Assert.Equal(new Vector2(800, 1920 * 800 / 1080f), BraraNex.UI.Utils.GetContainerSize(scaler));
            Assert.Equal(new Vector2(1080 * 600 / 1920f, 600), BraraNex.UI.Utils.GetContainerSize(Scaler(CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 1)));
            Assert.Equal(new Vector2(800, 1920 * 800 / 1080f), BraraNex.UI.Utils.GetContainerSize(Scaler(CanvasScaler.ScreenMatchMode.Expand, 0)));
            Assert.Equal(new Vector2(1080 * 600 / 1920f, 600), BraraNex.UI.Utils.GetContainerSize(Scaler(CanvasScaler.ScreenMatchMode.Shrink, 0)));

            var ui = new GameObject("Panel", typeof(RectTransform)).GetComponent<RectTransform>();
            ui.sizeDelta = new Vector2(200, 100);
            ui.anchoredPosition = new Vector2(100, -50);
            // A 200x100 panel at (100, -50) lies inside a 1080x1920 screen, so nothing is
            // returned.
            Assert.Null(BraraNex.UI.Utils.CheckUIIsOutScreen(ui, new Vector2(1080, 1920)));
            // At (600, -980) the panel sticks out and is moved back. It ends at (440, -910), which
            // is 540 - 100 and -960 + 50. Its right and bottom edges, at half-size 100x50, thus
            // rest on the screen edges measured from the centre.
            ui.anchoredPosition = new Vector2(600, -980);
            Assert.NotNull(BraraNex.UI.Utils.CheckUIIsOutScreen(ui, new Vector2(1080, 1920)));
            Engine.Run(0.6f);
            Assert.Equal(new Vector2(440, -910), ui.anchoredPosition);

            // The new RectTransform has no CanvasGroup, so a non-null result shows one is added.
            // The call with the GameObject then returns that same component.
            CanvasGroup group = BraraNex.UI.Utils.GetComponent<CanvasGroup>(ui);
            Assert.NotNull(group);
            Assert.Same(group, BraraNex.UI.Utils.GetComponent<CanvasGroup>(ui.gameObject));
        }

        [Fact]
        public void PoolManagerPreloadsByIdWithItsDelaysThenSpawnsAndRemoves()
        {
            GameObject prefab = Engine.BuildAsset(() => new GameObject("Coin"));
            var manager = new GameObject("Coins");
            // The manager stays inactive while its private settings are written, so preloading
            // only starts once the item list is in place at SetActive(true).
            manager.SetActive(false);
            // Detail is a private nested type, so it is created through Activator with nonPublic
            // set.
            System.Type detailType = typeof(PoolDetail).GetNestedType("Detail", BindingFlags.NonPublic);
            object detail = System.Activator.CreateInstance(detailType, true);
            Set(detail, "m_ItemID", "Coin");
            Set(detail, "m_Item", prefab);
            Set(detail, "m_PreloadCount", 2);
            Set(detail, "m_PreloadDelayFrame", 3);
            Set(detail, "m_PreloadBetweenDelayFrame", 2);
            var item = new PoolDetail();
            Set(item, "m_Detail", detail);
            Set(manager.AddComponent<PoolManager>(), "m_Items", new[] { item });
            manager.SetActive(true);

            // Each entry is the pool's object count, read before the next frame. The first coin
            // shows in the third sample and the second two frames later, so the counts step 0, 0,
            // 1, 1, 2, 2.
            var counts = Enumerable.Range(0, 6).Select(i =>
            {
                var pool = ObjectPoolController._GetPool(item.poolableObject);
                int n = pool == null ? 0 : pool.GetObjectCount();
                Engine.Step(Engine.frameTime);
                return n;
            }).ToArray();
            Assert.Equal(new[] { 0, 0, 1, 1, 2, 2 }, counts);
            // GameObject.Find only finds active objects, so preloaded coins wait in the pool
            // inactive.
            Assert.Null(GameObject.Find("Coin(Clone)"));

            // Spawn by ID activates a pooled coin. Remove deactivates it, and a later Spawn hands
            // back the same object under the given parent.
            GameObject coin = Pool.Spawn("Coin");
            Assert.True(coin.activeSelf);
            Pool.Remove(coin);
            Assert.False(coin.activeSelf);
            Assert.Same(coin, Pool.Spawn("Coin", manager.transform));
            Assert.Same(manager.transform, coin.transform.parent);
            Assert.Null(Pool.Spawn("NoSuchItem"));
        }

        /// <summary>
        /// Counts the two hooks so the test can tell when the slide hands over to OnOpen and
        /// OnClose.
        /// </summary>
        class Sliding : PanelView
        {
            public int opened, closed;

            protected override void OnOpen()
            {
                opened++;
            }

            protected override void OnClose()
            {
                closed++;
            }
        }

        [Fact]
        public void PanelSlidesInThenOpensAndSlidesOutThenCloses()
        {
            var panel = new GameObject("Sliding").AddComponent<Sliding>();
            panel.gameObject.SetActive(false);
            // Opening activates the panel and places it one screen width, 1080, to the left.
            panel.OpenPanel();
            Assert.True(panel.gameObject.activeSelf);
            Assert.Equal(-1080, panel.transform.localPosition.x);
            // OnOpen has not run after 0.3 s but has after 0.55 s, once the panel reaches x 0, so
            // the hook waits for the slide to end.
            Engine.Run(0.3f);
            Assert.Equal(0, panel.opened);
            Engine.Run(0.25f);
            Assert.Equal(1, panel.opened);
            Assert.Equal(0, panel.transform.localPosition.x, 3);
            // Closing slides the panel to +1080, calls OnClose and deactivates it within 0.55 s.
            panel.ClosePanel();
            Engine.Run(0.55f);
            Assert.Equal(1, panel.closed);
            Assert.Equal(1080, panel.transform.localPosition.x, 3);
            Assert.False(panel.gameObject.activeSelf);
        }

        [Fact]
        public void DecorationsMoveFadeAndSwitchThemselvesOff()
        {
            var cloud = (RectTransform)GameObject.Find("Cloud0").transform;
            cloud.anchoredPosition = new Vector2(0, 300);
            // In one second the cloud moves right by between about 15 and 44 units.
            Engine.Run(1);
            Assert.InRange(cloud.anchoredPosition.x, 14.9f, 44.1f);
            // Starting just below x 700, a tenth of a second carries the cloud past the right
            // edge. It reappears between -800 and -690 on the left.
            cloud.anchoredPosition = new Vector2(699.9f, 300);
            Engine.Run(0.1f);
            Assert.InRange(cloud.anchoredPosition.x, -800, -690);

            // The colour and popup timings below are checked at timeScale 1.
            Time.timeScale = 1;
            var background = GameObject.Find("Background").GetComponent<Image>();
            // ChangeColor shows the first colour at alpha 0.7 at once and is between the two
            // colours after 5 s. It reaches the second colour by 10 s and is back at the first by
            // 20 s, so it keeps cycling with about 10 s per leg.
            background.GetComponent<Background>().ChangeColor(Color.red, Color.blue);
            Assert.Equal(new Color(1, 0, 0, 0.7f), background.color);
            Engine.Run(5);
            Assert.InRange(background.color.b, 0.1f, 0.9f);
            Engine.Run(5);
            Assert.True(Off(new Color(0, 0, 1, 0.7f), background.color) < 0.01f);
            Engine.Run(10);
            Assert.True(Off(new Color(1, 0, 0, 0.7f), background.color) < 0.01f);

            var bar = new GameObject("EnergyBar");
            Image fill = new GameObject("Fill").AddComponent<Image>();
            // Adding Model_EnergyBar hides its GameObject straight away.
            var energy = bar.AddComponent<Model_EnergyBar>();
            Assert.False(bar.activeSelf);
            Set(energy, "m_EnergyBar", fill);
            // After Init(true), value 500 fills the bar gradually: it is partly filled after 0.1 s
            // and full by 2.1 s.
            energy.Init(true);
            energy.value = 500;
            Engine.Run(0.1f);
            Assert.InRange(fill.fillAmount, 0.01f, 0.99f);
            Engine.Run(2);
            Assert.Equal(1, fill.fillAmount);

            // Show tints the particles' start colour, and the bomb switches itself off between 1.4
            // and 1.6 s later.
            var bomb = Ball.Instance.transform.Find("Bomb").GetComponent<Particle>();
            bomb.Show(Color.green);
            Assert.Equal(Color.green, bomb.GetComponent<ParticleSystem>().main.startColor.color);
            Engine.Run(1.4f);
            Assert.True(bomb.gameObject.activeSelf);
            Engine.Run(0.2f);
            Assert.False(bomb.gameObject.activeSelf);

            // The popup is taken as the last active UI child with a JumpScore component, and it
            // reads "+7".
            GameManager.ui.JumpScore(7, Ball.Instance.transform);
            Transform popup = GameManager.ui.transform.Cast<Transform>().Last(t => t.GetComponent<JumpScore>() != null && t.gameObject.activeSelf);
            Assert.Equal("+7", popup.GetComponent<Text>().text);
            float y = popup.localPosition.y;
            // After 1.1 s the popup has risen more than 100 units and is partly faded. By 1.7 s it
            // is switched off.
            Engine.Run(1.1f);
            Assert.True(popup.localPosition.y > y + 100);
            Assert.InRange(popup.GetComponent<Text>().color.a, 0.01f, 0.99f);
            Engine.Run(0.6f);
            Assert.False(popup.gameObject.activeSelf);
            // Returns to the game's own time scale for the tests that follow.
            Time.timeScale = GameManager.value.timeScale;

            // The Test component sets _Transparency to 0.1 on its renderer's material within its
            // first frame.
            var test = new GameObject("Test", typeof(MeshRenderer), typeof(Test));
            Engine.Step(Engine.frameTime);
            Assert.Equal(0.1f, test.GetComponent<MeshRenderer>().material.GetFloat("_Transparency"));
        }

        [Fact]
        public void CloudsShowOnlyInMain()
        {
            // The background line reports no clouds while loading and three once the scene line
            // reads Main.
            using (var run = new PlayerRun(PlayerRun.Prefs(), loading: 1))
            {
                Assert.StartsWith("background clouds 0", run.State().Line("background"));
                Assert.StartsWith("background clouds 3", run.Until(s => s.Get("scene", "scene") == "Main").Line("background"));
            }
        }
    
        /// <summary>
        /// Lists the rings still in play, meaning active and not falling children of the world
        /// transform, sorted from the highest down.
        /// </summary>
        static Plat[] Rings()
        {
            return GameManager.mainLogic.World.Cast<Transform>().Select(t => t.GetComponent<Plat>())
                .Where(p => p != null && p.gameObject.activeSelf && !p.isFall).OrderByDescending(p => p.transform.position.y).ToArray();
        }

        /// <summary>
        /// Polls in 0.05 s steps up to 1200 times, 60 simulated seconds, then asserts the
        /// condition. A condition that is never met fails the test instead of hanging it.
        /// </summary>
        static void RunUntil(System.Func<bool> done)
        {
            for (int i = 0; i < 1200 && !done(); i++)
            {
                Engine.Run(0.05f);
            }
            Assert.True(done());
        }

        /// <summary>Turns the tower, as the game's touch handler does, to put a deadly part under the ball.</summary>
        static void SteerToDeath()
        {
            // Each pass picks the highest ring below the ball. On it, it picks a visible part that
            // is a trigger or has a colour other than the ball's, white or cyan. It then turns the
            // tower to that part, repeating until the fail panel shows.
            RunUntil(() =>
            {
                Plat next = Rings().FirstOrDefault(r => r.transform.position.y < Ball.Instance.transform.position.y);
                PlatPart part = next == null ? null : next.parts.FirstOrDefault(p => p.gameObject.activeSelf
                    && (p.isTrigger || (p.platColor != Ball.Instance.color && p.platColor != Color.white && p.platColor != Color.cyan)));
                if (part != null)
                {
                    Vector3 hit = part.transform.GetChild(0).position;
                    // Atan2(-x, -z) is the part's angle about the vertical axis, zero for a part
                    // at -Z. A part at (0, -1) leaves worldDegree as it is, while one at (1, 0)
                    // gives -90 and adds 90. Adding 360 before % 360 keeps the result within 0 to
                    // 360.
                    GameManager.touch.worldDegree = (GameManager.touch.worldDegree - Mathf.Atan2(-hit.x, -hit.z) * Mathf.Rad2Deg + 360) % 360;
                }
                return GameManager.ui.m_fail.gameObject.activeSelf;
            });
        }

        [Fact]
        public void EndlessModeKeepsRingsComingAndRevivesAtTheHead()
        {
            // Endless mode starts with no super energy and a best score of 0, so the first points
            // scored are a new best.
            PlatChange change = PlatChange.GetInstance();
            Transform cylinder = GameObject.Find("Cylinder").transform;
            change.superEnergy = 0;
            change.isUnlimited = true;
            typeof(PlatChange).GetField("m_BestScore", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(change, 0);
            try
            {
                // After a restart, endless mode lays out six rings, all of layout kind 0, and no
                // finish ring named PlatOver.
                GameManager.mainLogic.RepeatCurrentLevel();
                Engine.Run(0.3f);
                Assert.Null(GameObject.Find("PlatOver"));
                Plat[] rings = Rings();
                Assert.Equal(6, rings.Length);
                Assert.All(rings, r => Assert.StartsWith("Plat_0_", r.name));
                float top = rings[0].transform.position.y;

                // A press and a release one frame apart at the screen centre start the ball.
                Input.SetMouse(true, new Vector2(540, 900));
                Engine.Step(Engine.frameTime);
                Input.SetMouse(false, new Vector2(540, 900));
                RunUntil(() => change.score > 0);
                // Because the best was 0, the running score is saved at once under unlimitedScore.
                Assert.Equal(change.score, PlayerPrefs.GetInt("unlimitedScore"));
                rings = Rings();
                Assert.Equal(6, rings.Length);
                // The rings start 6 apart, from top down to top - 30. Ending at top - 36 means one
                // ring was passed and one added beneath, keeping six in play.
                Assert.Equal(top - 6 * 6, rings[5].transform.position.y, 2);
                // The cylinder stays 40 below the camera, within half a unit.
                Assert.InRange(cylinder.position.y - (Camera.main.transform.position.y - 40), -0.5f, 0.5f);

                SteerToDeath();
                // Reviving rebuilds the stack from the first top. The head ring is back at that
                // height, the ball sits 5 above it, and part 3 of that ring has the ball's colour.
                GameManager.ui.m_fail.transform.Find("ReviveButton").GetComponent<Button>().Press();
                RunUntil(() => !GameManager.mainLogic.gameOver);
                Engine.Run(0.2f);
                Plat head = Rings()[0];
                Assert.Equal(top, head.transform.position.y, 2);
                Assert.Equal(head.transform.position.y + 5, Ball.Instance.transform.position.y, 2);
                Assert.Equal(Ball.Instance.color, head.parts[3].platColor);
            }
            finally
            {
                // Leaves endless mode, hides the fail panel and restarts the level so later tests
                // get a normal game.
                change.isUnlimited = false;
                GameManager.ui.m_fail.gameObject.SetActive(false);
                GameManager.mainLogic.RepeatCurrentLevel();
                Engine.Run(0.3f);
            }
        }
    }
}
