/*
 * Obtains a network time and the number of seconds since the last saved time, which can be used to
 * measure time spent offline. Awake reads the previously saved time from ObscuredPrefs and then
 * starts a fetch. An HTTP time endpoint is tried up to five times; if every attempt fails, a
 * worker-thread fallback asks a list of TCP time servers. On success HadGetWebTime sets
 * offsetTime, saves the new time and calls callback with true; when offline or when both sources
 * fail, callback gets false. A m_WebTime equal to DateTime.MinValue means no time has been
 * obtained yet.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using MEC;

namespace BraraNex.Time
{
    public class OfflineTime : MonoBehaviour
    {
        /// <summary>
        /// Preference key under which the last network time is stored as a DateTime string.
        /// </summary>
        const string m_ID = "save_ID_OfflineTime";

        /// <summary>
        /// Local clock reading taken in Awake; the elapsed time since then is added to a fetched
        /// time to cover the time the fetch took.
        /// </summary>
        private DateTime m_StartTime;
        private DateTime m_LastTime;
        private DateTime m_WebTime;
        /// <summary>
        /// Seconds between the previously saved time and the newly fetched one, set in
        /// HadGetWebTime.
        /// </summary>
        private long m_OffsetTime;

        /// <summary>
        /// Receives true after a time was obtained, and false when there is no network or when all
        /// sources failed.
        /// </summary>
        public UnityEngine.Events.UnityAction<bool> callback;

        public DateTime time
        {
            get { return m_WebTime; }
        }
        public long offsetTime
        {
            get { return m_OffsetTime; }
            // Writes are ignored until a network time exists, so the offset cannot be changed
            // before the first successful fetch.
            set
            {
                if (m_WebTime <= DateTime.MinValue)
                {
                    return;
                }
                m_OffsetTime = value;
            }
        }
        #region 获取网络时间
        void Awake()
        {
            m_LastTime = DateTime.MinValue;
            m_WebTime = DateTime.MinValue;
            m_StartTime = DateTime.Now;

            Load();
            UpdateWebTime(true);
        }
        private void Load()
        {
            string _content = ObscuredPrefs.GetString(m_ID, string.Empty);
            if (string.IsNullOrEmpty(_content))
            {
                return;
            }
            // Parses the string that Save wrote with ToString; both calls use the current
            // culture's format.
            m_LastTime = DateTime.Parse(_content);
        }
        public void Save(bool force = false)
        {
            // With no network time, only a forced save writes anything, and it clears the stored
            // value. ObscuredPrefs.Save runs in either case.
            if (m_WebTime <= DateTime.MinValue)
            {
                if (force)
                {
                    ObscuredPrefs.SetString(m_ID, string.Empty);
                }
            }
            else
            {
                m_WebTime.AddSeconds(m_OffsetTime);
                ObscuredPrefs.SetString(m_ID, m_WebTime.ToString());
            }
            ObscuredPrefs.Save();
        }

        private void HadGetWebTime()
        {
            // Example: a saved time of 10:00:00 and a fetched time of 10:05:30 give 330. If
            // nothing was saved, m_LastTime is still DateTime.MinValue and the offset becomes the
            // seconds elapsed since that minimum.
            m_OffsetTime = (long)(m_WebTime - m_LastTime).TotalSeconds;
            Save();

            if (callback != null)
            {
                callback(true);
            }
        }

        public void UpdateWebTime(bool forceUpdate)
        {
            // Without forceUpdate, no new fetch starts once a time is known.
            if (!forceUpdate && m_WebTime > DateTime.MinValue)
            {
                return;
            }
            // A fetch is started only when the network is reachable; otherwise failure is reported
            // at once.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                Timing.RunCoroutine(GetTimeFromQQWeb());
            }
            else
            {
                if (callback != null)
                {
                    callback(false);
                }
            }
        }

        IEnumerator<float> GetTimeFromQQWeb()
        {
            var timeURL = "http://cgi.im.qq.com/cgi-bin/cgi_svrtime";
            // Each attempt waits for the inner coroutine to finish and then checks m_WebTime,
            // which is still DateTime.MinValue when the request or the parse failed.
            var _tryTimes = 5;
            while (_tryTimes > 0)
            {
                yield return Timing.WaitUntilDone(Timing.RunCoroutine(GetTimeFromQQWeb(timeURL)));

                if (m_WebTime <= DateTime.MinValue)
                {
                    _tryTimes--;
                }
                else
                {
                    // The reply is advanced by the seconds since Awake; for example, a reply
                    // received 3.2 seconds after startup has 3.2 seconds added.
                    m_WebTime = m_WebTime.AddSeconds((DateTime.Now - m_StartTime).TotalSeconds);
                    HadGetWebTime();
                    yield break;
                }
            }
            // After five failed attempts, the socket fallback runs, measuring elapsed time from
            // the Awake time.
            Timing.RunCoroutine(GetTimeWebTime(m_StartTime));
        }
        IEnumerator<float> GetTimeFromQQWeb(string url)
        {
            var w = new WWW(url);
            // An error already reported when the request is created ends this attempt without
            // reading any text.
            while (!string.IsNullOrEmpty(w.error))
            {
                w.Dispose();
                yield break;
            }
            // Polls once per frame until the download completes.
            while (!w.isDone)
            {
                yield return 0;
            }
            // When parsing fails, TryParse sets m_WebTime to DateTime.MinValue, and the caller
            // counts that as a failed attempt.
            DateTime.TryParse(w.text, out m_WebTime);
            w.Dispose();
        }
        IEnumerator<float> GetTimeWebTime(DateTime startTime)
        {
            // Moves the blocking DNS lookup and socket reads off the main thread. The priority is
            // picked at random from the five ThreadPriority levels.
            yield return Threading.SwitchToExternalThread((System.Threading.ThreadPriority)UnityEngine.Random.Range(0, 5));
            // Cleared first, so that an earlier value cannot count as a success.
            m_WebTime = DateTime.MinValue;
            var _dateTime = GetInternetTime(startTime);
            var _isDone = _dateTime > DateTime.MinValue;
            if (_isDone)
            {
                m_WebTime = _dateTime;
            }
            // HadGetWebTime and callback run only after control is back on the main thread.
            yield return Threading.SwitchBackToGUIThread;

            //只有成功请求过一次才走这条路,防止时间无法确定走的
            if (_isDone)
            {
                HadGetWebTime();
                yield break;
            }
            else
            {
                if (callback != null)
                {
                    callback(false);
                }
            }
        }
        private DateTime GetInternetTime(DateTime startTime)
        {
            // Elapsed time since startTime is added to the server's reply to cover the lookup and
            // read time.
            DateTime _dateTime = startTime;
            int _port = 13;
            string[] _servers = new string[]
            {
            "time.nist.gov",
            "clock.sgi.com",
            "time.windows.com",
            "time-nw.nist.gov",
            "time-a.nist.gov",
            "time-b.nist.gov",
            "tick.mit.edu"
            };
            IPHostEntry _host;
            IPAddress _address;
            IPEndPoint _endPoint;
            // One socket is used for every server. The loop tries the servers in list order and
            // stops at the first that connects; a failed lookup or connect moves on to the next
            // name.
            Socket _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // Each Receive call waits at most 5000 ms for data.
            _socket.ReceiveTimeout = 5000;

            string _err = string.Empty;
            foreach (var server in _servers)
            {
                try
                {
                    _host = Dns.GetHostEntry(server);

                    _address = _host.AddressList[0];
                    _endPoint = new IPEndPoint(_address, _port);
                    _socket.Connect(_endPoint);
                    if (_socket.Connected)
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    _err = ex.Message;
                }
            }
            // When no server connected, DateTime.MinValue is returned, which GetTimeWebTime treats
            // as failure.
            if (!_socket.Connected)
            {
                _socket.Close();
                return DateTime.MinValue;
            }

            // 得到返回时间数据格式大概如下：“53684 11-07-17 03:26:29 50 0 0 525.7 UTC(NIST) *”；
            Byte[] buffer = new Byte[1024];
            Int32 grabByteNum;
            Int32 totalByte = 0;
            StringBuilder stringBuilder = new StringBuilder();
            Encoding encode = Encoding.UTF8;
            // Reading continues until the server closes the connection and Receive returns 0.
            while ((grabByteNum = _socket.Receive(buffer, 0, 1024, SocketFlags.None)) > 0)
            {
                totalByte += grabByteNum;
                stringBuilder.Append(encode.GetString(buffer, 0, grabByteNum));
            }
            _socket.Close();
            string[] fields = stringBuilder.ToString().Split(' ');

            TimeSpan timeSpan = DateTime.Now - _dateTime;
            // The second and third space-separated fields hold the date and the time; they are
            // joined and parsed, then advanced by the time elapsed since startTime.
            var dt = Convert.ToDateTime(fields[1] + " " + fields[2]).Add(timeSpan);  //修正本地时间 需要  执行这句代码前的间隔时间
            m_WebTime = dt.AddHours(8);
            return m_WebTime;
        }
        #endregion
    }
}
