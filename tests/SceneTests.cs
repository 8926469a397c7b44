/*
 * Drives whole games through a player run and checks the text state it reports after scripted
 * input. Each test makes a preferences string with PlayerRun.Prefs, optionally seeded with saved
 * values, and opens a PlayerRun on it. It sends commands through Do, Turn, Play or Die, and reads
 * State lines by name and key, or its Rings and their Parts. Reusing one preferences string for a
 * second run is how the tests check that a choice or a score outlives a restart. Until and Play
 * poll the game until a predicate holds, so test order inside a run follows the game's own timing.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>Whole games, each through the player in a child process.</summary>
    public class SceneTests
    {
        /// <summary>
        /// Hex colours the ring parts and the ball report; the cyan and white strings are written
        /// inline where they are used.
        /// </summary>
        const string Blue = "#3278F0", Green = "#46C85A";

        /// <summary>
        /// Only this test passes loading: 0, so the run starts on the Load scene instead of Main.
        /// </summary>
        [Fact]
        public void LoadingScreenFillsThenMainReplacesLoad()
        {
            using (var run = new PlayerRun(PlayerRun.Prefs(), loading: 0))
            {
                State first = run.State();
                Assert.Equal("Load", first.Get("scene", "scene"));
                // While loading, every camera effect is reported off, whatever the saved choices
                // are.
                Assert.EndsWith("effects Pixelate off RadialBlur off Vibrance off FastMobileBloom off", first.Line("camera"));
                run.Do("wait 1");
                float bar = run.State().Number("loading", "bar");
                // One second in, the bar must be partway, neither at its start nor full, so a bar
                // that jumps straight to done fails here.
                Assert.InRange(bar, 0.05f, 0.99f);
                State main = run.Until(s => s.Get("scene", "scene") == "Main");
                run.Do("wait 0.5");
                main = run.State();
                // After Main is reached and half a second passes, the loading line is reported
                // empty.
                Assert.Equal("", main.Line("loading"));
                Assert.StartsWith("camera y", main.Line("camera"));
                Assert.StartsWith("level 1", main.Line("level"));
            }
        }

        /// <summary>
        /// The first run uses fresh preferences, so the tutorial panel shows and effects are
        /// hidden; the second seeds a passed tutorial and a best score of 25, which turns the
        /// hidden effects into their unlock messages.
        /// </summary>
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

        /// <summary>
        /// Both runs share one preferences string, so the second run starts with the muted volume
        /// the first run saved and then turns sound back on.
        /// </summary>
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
                // Clicking the button also plays the click sound, which the sounds line records.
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

        /// <summary>
        /// With a saved level of 15, saturation and bloom are unlocked but pixel is not; clicking
        /// PixelButton while locked must leave Pixelate off.
        /// </summary>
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
            // The reopened run reads the saved saturation choice back, so Vibrance is on from the
            // start while bloom stays off.
            using (var run = new PlayerRun(prefs))
            {
                State s = run.State();
                Assert.Contains("saturation checked", s.Line("open"));
                Assert.Contains("Vibrance on", s.Line("camera"));
                Assert.Contains("FastMobileBloom off", s.Line("camera"));
            }
        }

        /// <summary>
        /// A touch and release with one second of waiting clears every panel; the second run on the
        /// same preferences shows only Panel_Open, so the tutorial never comes back.
        /// </summary>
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
                // Pressing wakes the ball, so play starts on the first touch.
                run.Do("down 540 900");
                Assert.Equal("no", run.State().Get("ball", "sleeping"));
                // A 108 pixel drag to the right reads as 300.60, a turn of 59.40 backwards wrapped
                // into 0 to 360, which is 0.55 per pixel.
                run.Do("move 648 900");
                Assert.Equal("300.60", run.State().Get("tower", "tower"));
                // Dragging back to the start point returns the tower to 0.00 before release.
                run.Do("move 540 900", "up");
                Assert.Equal("0.00", run.State().Get("tower", "tower"));
                run.Until(s => s.Line("panels").Contains("Panel_Fail"));
                // Once Panel_Fail shows, the same drag leaves the tower at 0.00, so input is
                // ignored after game over.
                run.Do("down 540 900", "move 648 900", "up");
                Assert.Equal("0.00", run.State().Get("tower", "tower"));
            }
        }

        [Fact]
        public void TouchDragTurnsTheTowerAndASecondFingerDoesNotDisturb()
        {
            // The extra arguments make the run take touches with finger ids and fix the seed.
            using (var run = new PlayerRun(PlayerRun.Prefs(), "--mobile --seed 1"))
            {
                // Finger 1 goes down elsewhere while finger 0 drags 108 pixels, and the tower
                // still reads 300.60, the same as a lone mouse drag.
                run.Do("down 540 900 0", "down 200 300 1", "move 648 900 0");
                State s = run.State();
                Assert.Equal("no", s.Get("ball", "sleeping"));
                Assert.Equal("300.60", s.Get("tower", "tower"));
                // After finger 1 lifts, finger 0 moves 54 pixels back and the tower reaches
                // 330.30, adding 29.70 at the same 0.55 per pixel.
                run.Do("up 1", "move 594 900 0");
                Assert.Equal("330.30", run.State().Get("tower", "tower"));
            }
        }
    
        /// <summary>
        /// Reads the current score from the level line.
        /// </summary>
        static string Score(State s)
        {
            return s.Get("level", "score");
        }

        /// <summary>
        /// A game counts as over as soon as Panel_Fail is among the shown panels.
        /// </summary>
        static bool Failed(State s)
        {
            return s.Line("panels").Contains("Panel_Fail");
        }

        /// <summary>
        /// Three runs: one plays a colour sequence to a fail, one checks a ring whose parts change
        /// on a trigger, and one turns before starting so the ball meets a known part layout.
        /// </summary>
        [Fact]
        public void BallBouncesOnItsColourPassesGapsChangesOnCyanAndDiesOnOthers()
        {
            using (var run = new PlayerRun(PlayerRun.Prefs()))
            {
                run.Do("down 540 900", "up");
                // The first pass gives a +1 popup, the hit sound with combo_3, and progress 0.06.
                State s = run.Until(x => Score(x) == "1");
                Assert.Equal("+1", s.Get("popups", "popups"));
                Assert.Contains("hitPlat combo_3", s.Line("sounds"));
                Assert.Equal("0.06", s.Get("level", "progress"));
                float y = s.Number("ball", "y");
                // Waits for the ball to rise more than one unit above where it was, which shows a
                // bounce rather than a fall.
                run.Until(x => x.Number("ball", "y") > y + 1);
                s = run.Play(x => Score(x) == "3");
                Assert.Contains("combo_4", s.Line("sounds"));
                // The filter chooses which parts Play lands on: blue until score 6, then cyan
                // until the ball turns green, then blue again, which now ends the game.
                s = run.Play(x => Score(x) == "6", p => p.Colour == Blue);
                s = run.Play(x => x.Get("ball", "colour") == Green, p => p.Colour == "#00FFFF");
                run.Play(Failed, p => p.Colour == Blue);
                Assert.Contains("gameOver", run.Heard);
            }
            using (var run = new PlayerRun(PlayerRun.Prefs("tutorial check", "1", "save - level", "1")))
            {
                run.Do("down 540 900", "up");
                // Saved level 1 is used because it yields a ring of all white parts; Play runs
                // until such a ring is on top.
                State s = run.Play(x => x.Rings.Count > 0 && x.Rings[0].Parts.All(p => p.Colour == "#FFFFFF"));
                string score = Score(s);
                // Turning to the first part's angle lines the ball up with it, and the score must
                // not change when part 1 turns cyan.
                run.Turn(s.Rings[0].Parts[0].Angle);
                s = run.Until(x => x.Rings[0].Parts[1].Colour == "#00FFFF");
                Assert.Equal(score, Score(s));
                // Part 5 takes the ball's colour while parts 2 to 4 stay white.
                Assert.Equal(s.Get("ball", "colour"), s.Rings[0].Parts[5].Colour);
                Assert.Equal(new[] { "#FFFFFF", "#FFFFFF", "#FFFFFF" }, s.Rings[0].Parts.Skip(2).Take(3).Select(p => p.Colour));
                run.Play(Failed, p => p.Trigger);
            }
            using (var run = new PlayerRun(PlayerRun.Prefs()))
            {
                // Turning by -139 before any touch puts the second ring's green part at 30 and a
                // blue part at 0, under the blue ball, so play passes rings until score 3 before a
                // fail.
                run.Turn(-139);
                State s = run.State();
                Assert.Equal(Blue, s.Get("ball", "colour"));
                Assert.Equal(new[] { Green + "@30", Blue + "@0" }, s.Rings[1].Parts.Take(2).Select(p => p.Colour + "@" + p.Angle));
                s = run.Until(x => Score(x) == "3" || Failed(x));
                Assert.Equal("3", Score(s));
            }
        }

        [Fact]
        public void LevelsAreBuiltAheadWithTheirCountsLayoutsAndTimeScale()
        {
            using (var run = new PlayerRun(PlayerRun.Prefs()))
            {
                State s = run.State();
                // A fresh level has six rings, the top one at 6 * 17 + 1 = 103, and a time scale
                // of 1.50.
                Assert.Equal("1.50", s.Get("scene", "timescale"));
                Assert.Equal(6, s.Rings.Count);
                Assert.Equal(6 * 17 + 1, s.Rings[0].Y);
                Assert.Equal("finish y 1.00", s.Line("finish"));
                Assert.All(s.Rings[3].Parts, p => Assert.Equal("#00FFFF", p.Colour));
                // Ring 4 is all one colour, matching ring 5's first part but not the ball, while
                // ring 3 is all cyan.
                Assert.All(s.Rings[4].Parts, p => Assert.Equal(s.Rings[5].Parts[0].Colour, p.Colour));
                Assert.NotEqual(s.Get("ball", "colour"), s.Rings[4].Parts[0].Colour);
                run.Do("down 540 900", "up");
                s = run.Until(x => x.Get("level", "score") == "1");
                // After one pass the top ring sits at 97 and the sixth at 67, so rings step down
                // by 6 and one ring is falling.
                Assert.Equal(6 * 16 + 1, s.Rings[0].Y);
                Assert.Equal(6 * 11 + 1, s.Rings[5].Y);
                Assert.Contains("falling rings 1", s.Line("boost"));
                s = run.Until(Failed);
                Assert.Contains("boost items 12", s.Line("boost"));
                Assert.NotEqual("boost items 12  falling rings 0", s.Line("boost"));
                // The falling count only reaches 0 after about two more seconds, which the 2.1
                // second wait covers.
                run.Do("wait 2.1");
                Assert.Equal("boost items 12  falling rings 0", run.State().Line("boost"));
            }
            // Saved level 1 starts the top ring at 91, the same height as level 2 after a pass,
            // and rings 2 and 4 are all white.
            using (var run = new PlayerRun(PlayerRun.Prefs("tutorial check", "1", "save - level", "1")))
            {
                State s = run.State();
                Assert.Equal(6 * 15 + 1, s.Rings[0].Y);
                Assert.All(s.Rings[2].Parts.Concat(s.Rings[4].Parts), p => Assert.Equal("#FFFFFF", p.Colour));
            }
            // Saved level 20 raises the time scale to 2.00 and the top ring to 6 * 48 + 1 = 289.
            using (var run = new PlayerRun(PlayerRun.Prefs("tutorial check", "1", "save - level", "20")))
            {
                State s = run.State();
                Assert.Equal("2.00", s.Get("scene", "timescale"));
                Assert.Equal(6 * 48 + 1, s.Rings[0].Y);
            }
        }

        [Fact]
        public void BoostItemGivesSuperSpeedForFivePasses()
        {
            using (var run = new PlayerRun(PlayerRun.Prefs()))
            {
                run.Do("down 540 900", "up");
                // Super speed starts with energy 100 and radial blur on.
                State s = run.Play(x => x.Get("ball", "super") == "yes");
                Assert.Equal("100", s.Get("ball", "energy"));
                Assert.Contains("RadialBlur on", s.Line("camera"));
                // While super, turning leaves the tower where it was, and the ball's y stays equal
                // to one decimal over half a second.
                run.Turn(90);
                Assert.Equal(s.Get("tower", "tower"), run.State().Get("tower", "tower"));
                float y = s.Number("ball", "y");
                run.Do("wait 0.5");
                Assert.Equal(y, run.State().Number("ball", "y"), 1);
                // The loop stops on whichever comes first, so the check that super is still yes
                // proves the time scale reached 3.50 during super speed.
                s = run.Until(x => x.Get("scene", "timescale") == "3.50" || x.Get("ball", "super") == "no");
                Assert.Equal("yes", s.Get("ball", "super"));
                s = run.Until(x => x.Get("ball", "super") == "no");
                // When super ends, energy is 0, the time scale is back to 1.50 and the blur is
                // off.
                Assert.Equal("0", s.Get("ball", "energy"));
                Assert.Equal("1.50", s.Get("scene", "timescale"));
                Assert.Contains("RadialBlur off", s.Line("camera"));
            }
        }

        [Fact]
        public void FinishPassesTheLevelAndBuildsTheNext()
        {
            string prefs = PlayerRun.Prefs();
            using (var run = new PlayerRun(prefs))
            {
                run.Do("down 540 900", "up");
                // A full level can take long, so Play gets 120 seconds.
                State s = run.Play(x => x.Line("panels").Contains("Panel_Success"), seconds: 120);
                Assert.Equal("success <color=#00ffffff>1</color> <size=8>LEVEL <color=#00ffffff>PASSED!</color></size>", s.Line("success"));
                // The next level is built when the panels clear and rings exist again: level 2,
                // score 0, top ring at 91.
                s = run.Until(x => x.Line("panels") == "panels " && x.Rings.Count > 0);
                Assert.StartsWith("level 2  next 3  score 0", s.Line("level"));
                Assert.Equal(6 * 15 + 1, s.Rings[0].Y);
            }
            // The reopened run starts on level 2, so passing the level was saved.
            using (var run = new PlayerRun(prefs))
            {
                Assert.StartsWith("level 2  next 3", run.State().Line("level"));
            }
        }

        [Fact]
        public void GameOverOffersOneReviveThenReplayAndTheCountdownReplays()
        {
            using (var run = new PlayerRun(PlayerRun.Prefs()))
            {
                run.Do("down 540 900", "up");
                // The small step catches the fail screen before its countdown falls below 1.00.
                State s = run.Until(Failed, step: 0.01f);
                Assert.Equal("fail 23%  countdown 1.00  new-record yes  record 10  revive yes", s.Line("fail"));
                run.Do("click ReviveButton");
                // After reviving, the wait ends once the top ring has a part at angle 0 in the
                // ball's colour; the ball then sits 5 above that ring.
                s = run.Until(x => !Failed(x) && x.Rings[0].Parts.Any(p => p.Angle == 0 && p.Colour == x.Get("ball", "colour")));
                Assert.Contains("ShowAds(WatchVideoCallback, 7, 1)", run.Heard);
                Assert.Equal(s.Number("ball", "y"), s.Rings[0].Y + 5, 1);
                run.Do("down 540 900", "up");
                s = run.Until(Failed);
                // A second fail shows revive no, so only one revive is offered per game.
                Assert.Contains("revive no", s.Line("fail"));
                run.Do("click ReplayButton", "wait 0.5");
                s = run.State();
                Assert.Equal("panels Panel_Open", s.Line("panels"));
                Assert.Equal("0", Score(s));

                run.Do("down 540 900", "up");
                run.Until(Failed);
                run.Do("wait 1");
                // After one second the countdown reads between 0.7 and 0.9; when it runs out, the
                // start screen returns at level 1 with score 0.
                Assert.InRange(run.State().Number("fail", "countdown"), 0.7f, 0.9f);
                s = run.Until(x => x.Line("panels") == "panels Panel_Open", 8);
                Assert.StartsWith("level 1  next 2  score 0", s.Line("level"));
            }
        }

        [Fact]
        public void RestartKeepsTheBestScoreAndLevel()
        {
            // Starting from a saved level of 3, the run reaches score 12 and then dies; a new run
            // on the same preferences must show level 4 and a best of at least 12.
            string prefs = PlayerRun.Prefs("tutorial check", "1", "save - level", "3");
            using (var run = new PlayerRun(prefs))
            {
                run.Do("down 540 900", "up");
                run.Play(x => Score(x) == "12");
                run.Die();
            }
            using (var run = new PlayerRun(prefs))
            {
                State s = run.State();
                Assert.Equal("4", s.Get("level", "level"));
                Assert.True(int.Parse(s.Get("level", "best")) >= 12);
            }
        }
    }
}
