/*
 * Checks the ad, analytics and store calls the game makes, in two ways. A PlayerRun plays the game
 * from a prefs file with scripted commands such as click, wait, down and up; its State lines and
 * Heard record show what the Android side received. Alternatively, the in-process game is called
 * directly and AndroidActivity.current.TakeCalls returns the calls logged since the last take.
 * SetAnswersForTest picks the activity's replies. Each test that changes them restores (false,
 * true, true), the replies the other tests expect.
 */
using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The ad, analytics and store bridges against the Android and iOS stand-ins.</summary>
    public class MobileTests
    {
        /// <summary>
        /// A state counts as failed while Panel_Fail is among the open panels.
        /// </summary>
        static bool Failed(State s)
        {
            return s.Line("panels").Contains("Panel_Fail");
        }

        [Fact]
        public void NoAdsPurchaseThatIsNotPaidChangesNothing()
        {
            // The prefs hold "1" under save - noAds, yet that plain value does not count as
            // bought. The run still shows the interstitial after a replay, and a fresh start
            // reports false.
            string prefs = PlayerRun.Prefs("tutorial check", "1", "save - level", "1", "save - noAds", "1");
            using (var run = new PlayerRun(prefs))
            {
                // Buys no-ads, whose payment is answered unpaid, then starts the ball, dies and
                // replays.
                run.Do("click NoAdsButton", "wait 0.5", "down 540 900", "up");
                run.Die();
                run.Do("click ReplayButton", "wait 0.5");
                run.State();
                Assert.Contains("Payment(com.example.helixrush_noads)", run.Heard);
                Assert.Contains("ShowAds(, 2, )", run.Heard);
            }
            using (var run = new PlayerRun(prefs))
            {
                Assert.Contains("ShowAds(, 18, false)", run.State().Line("android"));
            }
        }

        [Fact]
        public void NoAdsPurchasePaidByATestStopsInterstitialsForGood()
        {
            InProcessGame.Start();
            // With true as the first answer, the payment below succeeds. The finally block sets it
            // back to false.
            AndroidActivity.current.SetAnswersForTest(true, true, true);
            try
            {
                // Empties the calls logged so far, so only this purchase's calls are compared.
                AndroidActivity.current.TakeCalls();
                GameManager.userData.NoAds = false;
                ObscuredPrefs.SetBool("save - noAds", false);
                // Both the in-memory flag and the saved one start false, so the change below comes
                // from the purchase alone.
                Assert.False(GameManager.userData.NoAds || ObscuredPrefs.GetBool("save - noAds", true));
                Panel_Open.GetInstance().transform.Find("NoAdsButton").GetComponent<Button>().onClick.Invoke();
                Engine.Run(0.1f);
                Assert.True(GameManager.userData.NoAds);
                MobileManager.ShowInterstitial(GameManager.userData.NoAds);
                var calls = AndroidActivity.current.TakeCalls();
                // Check calls, which keep repeating while time runs, are left out.
                Assert.Equal(new[] { "Payment(com.example.helixrush_noads)", "ShowAds(, 18, true)" }, calls.Where(c => !c.StartsWith("Check")));
            }
            finally
            {
                AndroidActivity.current.SetAnswersForTest(false, true, true);
            }
            // A fresh PlayerRun starts from the in-process game's prefs file, which now holds the
            // purchase, at level 2 with the tutorial done. After a replay the interstitial no
            // longer appears.
            PlayerPrefs.SetInt("save - level", 2);
            PlayerPrefs.SetInt("tutorial check", 1);
            PlayerPrefs.Save();
            using (var run = new PlayerRun(PlayerPrefs.path))
            {
                Assert.Contains("ShowAds(, 18, true)", run.State().Line("android"));
                run.Do("down 540 900", "up");
                run.Die();
                run.Do("click ReplayButton", "wait 0.5");
                run.State();
                Assert.DoesNotContain("ShowAds(, 2, )", run.Heard);
            }
        }

        [Fact]
        public void AndroidBridgeSendsStartCallsEventsAdsAndRating()
        {
            string prefs = PlayerRun.Prefs("tutorial check", "1", "save - level", "2");
            // The same prefs file serves five runs in a row. After each run, the Push counter read
            // from its tab-separated lines goes 1, 2, 3, 4 and then back to 1.
            var pushes = new int[5];
            for (int i = 0; i < pushes.Length; i++)
            {
                using (var run = new PlayerRun(prefs))
                {
                    // Only the first run checks the calls at start, the polling during three
                    // seconds, and the calls after a won level, including the level event with 2.
                    if (i == 0)
                    {
                        State s = run.State();
                        Assert.StartsWith("android ShowAds(, 18, false); GetPushText(Coming on and Relaxing Your Brain); ShowAds(, 15, )", s.Line("android"));
                        run.Do("wait 3");
                        Assert.Equal("android CheckNotifyReceive() x3", run.State().Line("android"));
                        run.Do("down 540 900", "up");
                        run.Play(x => x.Line("panels").Contains("Panel_Success"), seconds: 120);
                        run.Do("wait 0.5");
                        run.State();
                        Assert.Contains("ShowAds(, 2, ); ShowAds(, 20, ); EventMap(level_x, level, 2)", run.Heard);
                    }
                }
                pushes[i] = int.Parse(File.ReadAllLines(prefs).First(l => l.StartsWith("Push\t")).Split('\t')[1]);
            }
            Assert.Equal(new[] { 1, 2, 3, 4, 1 }, pushes);
        }

        [Fact]
        public void AndroidBridgeCallsReachTheActivityAndItsAnswersComeBack()
        {
            InProcessGame.Start();
            AndroidActivity activity = AndroidActivity.current;
            activity.TakeCalls();
            // The same push text sent twice yields one GetPushText call.
            MobileManager.Push("Come back");
            MobileManager.Push("Come back");
            MobileManager.CheckPoint("a", "b", "c", "d");
            MobileManager.EventMapValue("e", "k", "v", 3);
            MobileManager.CheckRunTime("tip", 1.5f);
            MobileManager.ShowLog("log");
            MobileManager.ShowMoreGamesAds();
            MobileManager.CloseBanner();
            bool? needDownload = null, watched = null;
            MobileManager.VideoAdsIsNeedToDownload(b => needDownload = b);
            MobileManager.ShowVideo_Down("2", b => watched = b);
            // The video answer arrives between 0.5 and 1.5 s after the request.
            Engine.Run(0.5f);
            Assert.Null(watched);
            Engine.Run(1f);
            Assert.False(needDownload);
            Assert.True(watched);
            // The filter drops Check calls other than CheckPoint and CheckRunTime. CheckRunTime
            // shows the seconds to three decimals.
            Assert.Equal(new[]
            {
                "GetPushText(Come back)", "CheckPoint(a, b, c, d)", "EventMapValue(e, k, v, 3)", "CheckRunTime(---->>>> tip -->> 1.500)",
                "ShowLog(log)", "ShowAds(, 5, )", "ShowAds(, 16, )", "ShowAds(VideoNeedDownload, 17, )",
                "ShowAds(VideoAdsIsReadyCallback, 8, 2)", "ShowAds(WatchVideoCallback, 14, 2)",
            }, activity.TakeCalls().Where(c => !c.StartsWith("Check") || c.StartsWith("CheckPoint") || c.StartsWith("CheckRun")));

            TextWriter stderr = Console.Error;
            var log = new StringWriter();
            // With the second answer false, ShowVideo never calls back: its callback would set
            // watched to null, yet watched stays true. Instead the game writes the expected
            // message to standard error, which is captured here while logging is on.
            activity.SetAnswersForTest(false, false, true);
            try
            {
                Console.SetError(log);
                Debug.unityLogger.logEnabled = true;
                MobileManager.ShowVideo("1", b => watched = null);
                Engine.Run(0.5f);
            }
            finally
            {
                Debug.unityLogger.logEnabled = false;
                Console.SetError(stderr);
                activity.SetAnswersForTest(false, true, true);
            }
            Assert.True(watched);
            Assert.Contains("视频没有准备好", log.ToString());
        }

        [Fact]
        public void SoundIsOffDuringTheReviveVideoThenBackToTheSavedSetting()
        {
            // For both sound settings, the revive video mutes effects and music. Once the fail
            // panel closes, the volume returns to full, or stays at 0 if music was switched off
            // before.
            foreach (bool mute in new[] { false, true })
            {
                using (var run = new PlayerRun(PlayerRun.Prefs("tutorial check", "1")))
                {
                    if (mute)
                    {
                        run.Do("click MusicButton");
                    }
                    run.Do("down 540 900", "up");
                    run.Die();
                    run.Do("click ReviveButton", "wait 0.5");
                    Assert.Equal("volume sfx 0.00  music 0.00", run.State().Line("volume"));
                    State s = run.Until(x => !Failed(x));
                    Assert.Equal(mute ? "volume sfx 0.00  music 0.00" : "volume sfx 1.00  music 1.00", s.Line("volume"));
                }
            }
        }

        [Fact]
        public void IosPurchaseBuysTheNativeIdAndIsAnsweredUnpaid()
        {
            InProcessGame.Start();
            // GetInstance creates the store object from the Manager_IOS prefab the first time and
            // returns the same object afterwards.
            IOSIAP store = IOSIAP.GetInstance();
            Assert.Equal("Manager_IOS(Clone)", store.name);
            Assert.Same(store, IOSIAP.GetInstance());
            IOSStore.TakeCalls();
            bool? paid = null;
            // A known product is answered unpaid within 0.1 s. The product table holds 12 entries,
            // and the native store receives a BuyProduct call with 15.
            store.BuyProductClick("com.freegames.ballsmonster_noads_2.99", ok => paid = ok);
            Engine.Run(0.1f);
            Assert.False(paid);
            Assert.Equal(12, store.productInfo.Count);
            Assert.EndsWith("BuyProduct(15);", IOSStore.TakeCalls());
            paid = null;
            // An unknown product ID sends nothing to the store and never calls back.
            store.BuyProductClick("com.example.unknown", ok => paid = ok);
            Engine.Run(0.1f);
            Assert.Null(paid);
            Assert.DoesNotContain("BuyProduct", IOSStore.TakeCalls());
        }
    }
}
