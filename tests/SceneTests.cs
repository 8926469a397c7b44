using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>The jobs of the start issue, each through the player in a child process.</summary>
    public class SceneTests
    {
        const string Blue = "#3278F0", Green = "#46C85A";

        [Fact]
        public void LoadingScreenFillsThenMainReplacesLoad()
        {
            using (var run = new PlayerRun(PlayerRun.Prefs(), loading: 0))
            {
                State first = run.State();
                Assert.Equal("Load", first.Get("scene", "scene"));
                run.Do("wait 1");
                float bar = run.State().Number("loading", "bar");
                Assert.InRange(bar, 0.05f, 0.99f);
                State main = run.Until(s => s.Get("scene", "scene") == "Main");
                run.Do("wait 0.5");
                main = run.State();
                Assert.Equal("", main.Line("loading"));
                Assert.StartsWith("camera y", main.Line("camera"));
                Assert.StartsWith("level 1", main.Line("level"));
            }
        }

        [Fact]
        public void StartScreenShowsLevelScoresPanelsAndLockedEffects()
        {
            string prefs = PlayerRun.Prefs();
            using (var run = new PlayerRun(prefs))
            {
                State s = run.State();
                Assert.StartsWith("level 1  next 2  score 0  best 0", s.Line("level"));
                Assert.Equal("panels Panel_Tutorial Panel_Open", s.Line("panels"));
                Assert.Equal("open music on  saturation hidden  bloom hidden  pixel hidden", s.Line("open"));
            }
            using (var run = new PlayerRun(PlayerRun.Prefs("tutorial check", "1", "save - score", "25")))
            {
                State s = run.State();
                Assert.Equal("panels Panel_Open", s.Line("panels"));
                Assert.Equal("25", s.Get("level", "best"));
                Assert.Equal("open music on  saturation \"Unlock upon passing 8 level\"  bloom \"Unlock upon passing 15 level\"  pixel \"Unlock upon passing 30 level\"", s.Line("open"));
            }
        }

        [Fact]
        public void MusicButtonMutesAndTheChoiceIsKept()
        {
            string prefs = PlayerRun.Prefs();
            using (var run = new PlayerRun(prefs))
            {
                run.Do("click MusicButton");
                State s = run.State();
                Assert.Equal("off", s.Get("open", "music"));
                Assert.Equal("volume sfx 0.00  music 0.00", s.Line("volume"));
                Assert.Contains("clickButton", s.Line("sounds"));
            }
            using (var run = new PlayerRun(prefs))
            {
                Assert.Equal("volume sfx 0.00  music 0.00", run.State().Line("volume"));
                run.Do("click MusicButton");
                State s = run.State();
                Assert.Equal("on", s.Get("open", "music"));
                Assert.Equal("volume sfx 1.00  music 1.00", s.Line("volume"));
            }
        }

        [Fact]
        public void EffectButtonsUnlockByLevelAndTheirChoiceIsSaved()
        {
            string prefs = PlayerRun.Prefs("tutorial check", "1", "save - level", "15");
            using (var run = new PlayerRun(prefs))
            {
                State s = run.State();
                Assert.Equal("open music on  saturation unchecked  bloom unchecked  pixel \"Unlock upon passing 30 level\"", s.Line("open"));
                run.Do("click SaturationButton", "click PixelButton");
                s = run.State();
                Assert.Equal("open music on  saturation checked  bloom unchecked  pixel \"Unlock upon passing 30 level\"", s.Line("open"));
                Assert.Contains("Vibrance on", s.Line("camera"));
                Assert.Contains("Pixelate off", s.Line("camera"));
            }
            using (var run = new PlayerRun(prefs))
            {
                State s = run.State();
                Assert.Contains("saturation checked", s.Line("open"));
                Assert.Contains("Vibrance on", s.Line("camera"));
                Assert.Contains("FastMobileBloom off", s.Line("camera"));
            }
        }

        [Fact]
        public void FirstTouchHidesTheTutorialForGood()
        {
            string prefs = PlayerRun.Prefs();
            using (var run = new PlayerRun(prefs))
            {
                run.Do("down 540 900", "up", "wait 1");
                Assert.Equal("panels ", run.State().Line("panels"));
            }
            using (var run = new PlayerRun(prefs))
            {
                Assert.Equal("panels Panel_Open", run.State().Line("panels"));
            }
        }

        [Fact]
        public void MouseDragTurnsTheTowerUntilGameOver()
        {
            using (var run = new PlayerRun(PlayerRun.Prefs()))
            {
                run.Do("down 540 900");
                Assert.Equal("no", run.State().Get("ball", "sleeping"));
                run.Do("move 648 900");
                Assert.Equal("300.60", run.State().Get("tower", "tower"));
                run.Do("move 540 900", "up");
                Assert.Equal("0.00", run.State().Get("tower", "tower"));
                run.Until(s => s.Line("panels").Contains("Panel_Fail"));
                run.Do("down 540 900", "move 648 900", "up");
                Assert.Equal("0.00", run.State().Get("tower", "tower"));
            }
        }

        [Fact]
        public void TouchDragTurnsTheTowerAndASecondFingerDoesNotDisturb()
        {
            using (var run = new PlayerRun(PlayerRun.Prefs(), "--mobile --seed 1"))
            {
                run.Do("down 540 900 0", "down 200 300 1", "move 648 900 0");
                State s = run.State();
                Assert.Equal("no", s.Get("ball", "sleeping"));
                Assert.Equal("300.60", s.Get("tower", "tower"));
                run.Do("up 1", "move 594 900 0");
                Assert.Equal("330.30", run.State().Get("tower", "tower"));
            }
        }
    }
}
