/*
 * Points http_proxy at a local TimeServer and stores a last-seen time 330 s in the past. It then
 * checks that OfflineTime asks the server once, reports about 330 offline seconds and saves the
 * new time. With the server gone and UNITY_NETWORK set to none, the request instead fails at once.
 * Both environment variables are restored in finally.
 */
using System;
using BraraNex.Time;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>OfflineTime against the time-server stand-in, through http_proxy.</summary>
    public class OfflineTimeTests
    {
        /// <summary>
        /// Adds an OfflineTime, which starts its request by itself, then polls up to 600 times.
        /// Each poll advances 0.05 s of game time and pauses 5 ms of real time so the background
        /// HTTP request can finish. A null result means no answer came.
        /// </summary>
        static bool? Ask(out OfflineTime offline)
        {
            bool? answer = null;
            offline = new GameObject("OfflineTime").AddComponent<OfflineTime>();
            offline.callback = ok => answer = ok;
            for (int i = 0; i < 600 && answer == null; i++)
            {
                Engine.Run(0.05f);
                System.Threading.Thread.Sleep(5);
            }
            return answer;
        }

        [Fact]
        public void WebTimeComesThroughTheProxyWithTheOfflineSecondsAndIsSaved()
        {
            InProcessGame.Start();
            string proxy = Environment.GetEnvironmentVariable("http_proxy");
            var server = new TimeServer();
            try
            {
                Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.port);
                DateTime last = DateTime.Now.AddSeconds(-330);
                ObscuredPrefs.SetString("save_ID_OfflineTime", last.ToString());
                OfflineTime offline;
                Assert.True(Ask(out offline));
                Assert.Equal(1, server.requests);
                Assert.InRange((offline.time - DateTime.Now).TotalSeconds, -5, 1);
                // The range allows a few seconds for the run itself on top of the 330.
                Assert.InRange(offline.offsetTime, 328, 335);
                Assert.Equal(offline.time.ToString(), ObscuredPrefs.GetString("save_ID_OfflineTime"));

                server.Dispose();
                Environment.SetEnvironmentVariable("UNITY_NETWORK", "none");
                offline = new GameObject("OfflineTime").AddComponent<OfflineTime>();
                bool? answer = null;
                offline.callback = ok => answer = ok;
                // With no network the call answers false at once and leaves time at
                // DateTime.MinValue.
                offline.UpdateWebTime(true);
                Assert.False(answer);
                Assert.Equal(DateTime.MinValue, offline.time);
            }
            finally
            {
                server.Dispose();
                Environment.SetEnvironmentVariable("http_proxy", proxy);
                Environment.SetEnvironmentVariable("UNITY_NETWORK", null);
            }
        }
    }
}
