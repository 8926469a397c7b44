// Stand-in for the game's Android activity (the Java side of AndroidManager: ads, analytics,
// notifications and payment), which can't be had here. It keeps every call with its arguments and
// answers as the Java side does, through UnitySendMessage to the "AndroidManager" object: videos
// are ready and watched, no download is needed, no notification was clicked, and every payment
// fails (unpaid). Only a test's own call may change these answers.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidActivity : AndroidJavaObject
{
    public static readonly AndroidActivity current = new AndroidActivity();

    /// <summary>The seconds of real time that a rewarded video plays before its answer.</summary>
    public const float videoSeconds = 1f;
    const string Receiver = "AndroidManager";

    readonly List<string> m_Calls = new List<string>();
    bool m_Paid;
    bool m_VideoReady = true;
    bool m_VideoWatched = true;

    /// <summary>For tests only: the answers that the store and the ad network give.</summary>
    public void SetAnswersForTest(bool paid, bool videoReady, bool videoWatched)
    {
        m_Paid = paid;
        m_VideoReady = videoReady;
        m_VideoWatched = videoWatched;
    }

    /// <summary>The calls since the last time this was asked, each as Method(arg, ...).</summary>
    public List<string> TakeCalls()
    {
        lock (m_Calls)
        {
            var calls = new List<string>(m_Calls);
            m_Calls.Clear();
            return calls;
        }
    }

    public override void Call(string methodName, params object[] args)
    {
        lock (m_Calls)
        {
            m_Calls.Add(methodName + "(" + string.Join(", ", args ?? new object[0]) + ")");
        }
        if (methodName == "Payment")
        {
            if (m_Paid)
            {
                Send("PaymentSuccess", (string)args[0], 0);
            }
            else
            {
                Send("PaymentFail", "cancel", 0);
            }
        }
        else if (methodName == "ShowAds" && !string.IsNullOrEmpty((string)args[0]))
        {
            string code = (string)args[1];
            if (code == "8")
            {
                Send((string)args[0], m_VideoReady ? "true" : "false", 0);
            }
            else if (code == "7" || code == "14")
            {
                Send((string)args[0], m_VideoWatched ? "true" : "false", videoSeconds);
            }
            else if (code == "17")
            {
                Send((string)args[0], "false", 0);
            }
        }
    }

    public override T Call<T>(string methodName, params object[] args)
    {
        Call(methodName, args);
        return default(T);
    }

    // UnitySendMessage: delivered on the main loop, after the given seconds of real time.
    static void Send(string method, string value, float delay)
    {
        float due = Time.realtimeSinceStartup + delay;
        Action deliver = null;
        deliver = () =>
        {
            if (Time.realtimeSinceStartup < due)
            {
                Engine.Post(deliver);
                return;
            }
            GameObject receiver = GameObject.Find(Receiver);
            if (receiver != null)
            {
                receiver.SendMessage(method, value);
            }
        };
        Engine.Post(deliver);
    }
}
