/*
 * Checks the game's rule tables and saved data by calling the in-process game directly: ring
 * counts, layout choice and part placement, level colours and speeds, user data and the day check.
 * It also covers encryption, super energy and the endless best score. Rings come from the pool and
 * go back in finally blocks. Globals a test changes, such as level, endless mode and time scale,
 * are restored so the shared game stays as the other tests expect.
 */
using System;
using System.Linq;
using System.Reflection;
using BraraNex.PoolManager;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The game's rules, against the game loaded in this process.</summary>
    public class RulesTests
    {
        public RulesTests()
        {
            InProcessGame.Start();
        }

        static Plat SpawnPlat()
        {
            // Takes a ring from the pool and runs its OnInit before it is laid out.
            var plat = Pool.Spawn("Plat").GetComponent<Plat>();
            plat.OnInit();
            return plat;
        }

        static void SetLevel(int level)
        {
            // Writes m_Level directly because the level setter never lowers the level, as
            // UserDataKeepsTheBestAndSavesEachValue shows. Restoring a smaller saved level
            // therefore needs the field.
            typeof(UserDataManager).GetField("m_Level", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(GameManager.userData, level);
        }

        [Theory]
        [InlineData(0, 17)]
        [InlineData(1, 15)]
        [InlineData(3, 15)]
        [InlineData(4, 17)]
        [InlineData(5, 17)]
        [InlineData(6, 20)]
        [InlineData(20, 48)]
        [InlineData(21, 80)]
        [InlineData(40, 156)]
        [InlineData(41, 195)]
        [InlineData(56, 270)]
        [InlineData(200, 270)]
        [InlineData(-3, 20)]
        public void PlatNumFollowsTheLevelTable(int level, int rings)
        {
            Assert.Equal(rings, Difficult.PlatNum(level));
        }

        [Fact]
        public void GetPlatPicksTheLayoutKindByLevelDepthAndMode()
        {
            Plat plat = SpawnPlat();
            try
            {
                // Arguments (30, 0) give layout Plat_0_0, (5, 1 or 2) give some kind-0 layout, and
                // (20, 45) give kind 3, 4 or 5. These are checked over twenty draws because the
                // pick varies.
                Difficult.GetPlat(plat, 30, 0);
                Assert.Equal("Plat_0_0", plat.name);
                for (int i = 0; i < 20; i++)
                {
                    Difficult.GetPlat(plat, 5, 1 + i % 2);
                    Assert.StartsWith("Plat_0_", plat.name);
                    Difficult.GetPlat(plat, 20, 45);
                    Assert.Contains(plat.name.Substring(0, 7), new[] { "Plat_3_", "Plat_4_", "Plat_5_" });
                }
                // In endless mode, passNum decides instead: at 10 the same (20, 45) gives kind 0,
                // and at 500 even (0, 45) never does.
                PlatChange.GetInstance().isUnlimited = true;
                PlatChange.GetInstance().passNum = 10;
                Difficult.GetPlat(plat, 20, 45);
                Assert.StartsWith("Plat_0_", plat.name);
                PlatChange.GetInstance().passNum = 500;
                for (int i = 0; i < 20; i++)
                {
                    Difficult.GetPlat(plat, 0, 45);
                    Assert.DoesNotContain("Plat_0_", plat.name);
                }
            }
            finally
            {
                PlatChange.GetInstance().isUnlimited = false;
                Pool.Remove(plat.gameObject);
            }
        }

        [Fact]
        public void InitPlatDataShowsTheLayoutsPartsAndHidesTheRest()
        {
            Plat plat = SpawnPlat();
            try
            {
                // Laying out 5 first shows that layout 0 hides parts an earlier layout left on.
                // Only parts 2, 3, 6, 7 and 8 of the 13 remain, at the angles checked below.
                PlatData.InitPlatData(5, 0, plat);
                PlatData.InitPlatData(0, 0, plat);
                Assert.Equal("Plat_0_0", plat.name);
                int[] shown = Enumerable.Range(0, 13).Where(i => plat.parts[i].gameObject.activeSelf).ToArray();
                Assert.Equal(new[] { 2, 3, 6, 7, 8 }, shown);
                Assert.Equal(30f, plat.parts[2].transform.localEulerAngles.y, 2);
                Assert.Equal(270f, plat.parts[6].transform.localEulerAngles.y, 2);
                Assert.Equal(180f, plat.parts[8].transform.localEulerAngles.y, 2);
            }
            finally
            {
                Pool.Remove(plat.gameObject);
            }
        }

        [Fact]
        public void LevelColoursAreDistinctAndCountedByLevel()
        {
            // Number of colours for each of the first 16 levels; each level's set must have no
            // repeats.
            int[] counts = { 2, 2, 2, 3, 3, 3, 2, 2, 3, 3, 3, 3, 4, 4, 4, 2 };
            for (int level = 0; level < counts.Length; level++)
            {
                Color[] colors = GameManager.value.CurrentLevelColors(level);
                Assert.Equal(counts[level], colors.Length);
                Assert.Equal(colors.Length, colors.Distinct().Count());
            }
            // GetLevelColors(9) has index 1, and GetLevelColors(3) has index 3.
            Assert.Equal(1, GameManager.value.GetLevelColors(9).index);
            Assert.Equal(3, GameManager.value.GetLevelColors(3).index);
        }

        [Fact]
        public void TimeScaleRisesPastLevelTenWithinItsBounds()
        {
            int saved = GameManager.userData.level;
            try
            {
                // The game's time scale grows with level: 1.5 at level 4, 2 at 20 and 3 at 60.
                SetLevel(4);
                Assert.Equal(1.5f, GameManager.value.timeScale, 3);
                SetLevel(20);
                Assert.Equal(2f, GameManager.value.timeScale, 3);
                SetLevel(60);
                Assert.Equal(3f, GameManager.value.timeScale, 3);
            }
            finally
            {
                SetLevel(saved);
            }
        }

        [Fact]
        public void UserDataKeepsTheBestAndSavesEachValue()
        {
            PlayerPrefs.DeleteKey("save - level");
            PlayerPrefs.DeleteKey("save - score");
            var data = new GameObject("UserData").AddComponent<UserDataManager>();
            // The level and score setters keep the highest value given, 3 and 40. A new best score
            // also sets IsBest on the fail panel.
            data.level = 3;
            data.level = 2;
            data.score = 40;
            data.score = 25;
            data.gold = 12;
            data.isMute = true;
            data.NoAds = true;
            Assert.Equal(3, data.level);
            Assert.Equal(40, data.score);
            Assert.True(GameManager.ui.m_fail.IsBest);

            // A second manager reads every value back, so each setter saves at once.
            var again = new GameObject("UserData").AddComponent<UserDataManager>();
            Assert.Equal(new object[] { 3, 40, 12, true, true }, new object[] { again.level, again.score, again.gold, again.isMute, again.NoAds });
            // isMute is stored under save - music with the same value.
            data.isMute = false;
            Assert.False(ObscuredPrefs.GetBool("save - music", true));
        }

        [Fact]
        public void IsNewDayOnlyAfterADayHasPassed()
        {
            var data = new GameObject("UserData").AddComponent<UserDataManager>();
            // With an empty last day, IsNewDay answers false on both calls. With yesterday's date
            // it answers true once and false the next time, and NewDay follows the latest answer.
            ObscuredPrefs.SetString("save - lastDay", string.Empty);
            Assert.False(data.IsNewDay());
            Assert.False(data.IsNewDay());
            Assert.False(data.NewDay);
            ObscuredPrefs.SetString("save - lastDay", DateTime.Now.AddDays(-1).ToShortDateString());
            Assert.True(data.IsNewDay());
            Assert.True(data.NewDay);
            Assert.False(data.IsNewDay());
            Assert.False(data.NewDay);
        }

        [Fact]
        public void EncryptAndDecryptRoundTrip()
        {
            string clear = "score=42; name=Jürgen";
            // Encryption must change the text and round-trip non-ASCII characters. Decrypt also
            // accepts the cipher with each '+' turned into a space.
            string cipher = BraraNex.Utils.Encrypt(clear);
            Assert.NotEqual(clear, cipher);
            Assert.Equal(clear, BraraNex.Utils.Decrypt(cipher));
            Assert.Equal(clear, BraraNex.Utils.Decrypt(cipher.Replace('+', ' ')));
        }

        [Fact]
        public void SuperEnergyStartsAndEndsSuperSpeed()
        {
            PlatChange change = PlatChange.GetInstance();
            var blur = Camera.main.GetComponent<Colorful.RadialBlur>();
            // superEnergy is clamped to 0..100. Reaching 100 starts super speed and turns on the
            // radial blur.
            change.superEnergy = -5;
            Assert.Equal(0, change.superEnergy);
            change.superEnergy = 150;
            Assert.Equal(100, change.superEnergy);
            Assert.True(change.isSuper);
            Assert.True(blur.enabled);
            // Four SubSuperEnergy calls keep super speed, and the fifth ends it. Ending it
            // switches the blur off and returns Time.timeScale from 3.5 to the game's scale.
            for (int i = 0; i < 4; i++)
            {
                change.SubSuperEnergy();
            }
            Assert.True(change.isSuper);
            Time.timeScale = 3.5f;
            change.SubSuperEnergy();
            Assert.False(change.isSuper);
            Assert.False(blur.enabled);
            Assert.Equal(GameManager.value.timeScale, Time.timeScale);
            // Runs on, puts the ball to sleep and restores the game's time scale for the tests
            // that follow.
            Engine.Run(1.3f);
            Ball.Instance.sleep = true;
            Time.timeScale = GameManager.value.timeScale;
        }

        [Fact]
        public void BestEndlessScoreOnlyRisesAndIsSaved()
        {
            PlatChange change = PlatChange.GetInstance();
            int start = change.bestScore;
            // bestScore only rises: 50 and then 30 above the start keeps 50, which is also saved
            // under unlimitedScore.
            change.bestScore = start + 50;
            change.bestScore = start + 30;
            Assert.Equal(start + 50, change.bestScore);
            Assert.Equal(start + 50, PlayerPrefs.GetInt("unlimitedScore"));

            PlayerPrefs.SetInt("unlimitedScore", start + 80);
            // m_Init is cleared so InitData reads the best score from PlayerPrefs again and picks
            // up the 80 written there.
            typeof(PlatChange).GetField("m_Init", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(change, false);
            change.InitData(Ball.Instance.transform.position);
            Assert.Equal(start + 80, change.bestScore);
        }
    }
}
