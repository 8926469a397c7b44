/*
 * Bridges game code to the Android activity: every public request becomes a Java method call on
 * the current activity, and most go through one "ShowAds" entry whose second argument picks the
 * action. Replies come back as string calls to the public methods whose names are passed as the
 * first "ShowAds" argument. Each reply method compares its string with "true", or takes an item
 * id, before invoking the callback stored in a static field. Only one pending callback of each
 * kind exists, so a newer request replaces the older one. Create or Awake must run before any
 * call, because Awake fetches the activity object.
 */
using UnityEngine;
using UnityEngine.Events;

public class AndroidManager : MonoBehaviour {

    /// <summary>
    /// Singleton set by Awake or Create; the static CheckNotify also reads it.
    /// </summary>
    private static AndroidManager m_Instance = null;
    
    /// <summary>
    /// Current Unity activity, obtained in InitData; every Java call goes through it.
    /// </summary>
    private AndroidJavaObject m_JavaObject = null;

    /// <summary>
    /// Raised by the video flows when the readiness check answers false.
    /// </summary>
    public UnityAction VideoIsNotReady;

    /// <summary>
    /// Uses the cached instance first, then an object named "AndroidManager" in the scene, and only
    /// then instantiates the Resources prefab; instantiating runs Awake, which also assigns the
    /// singleton.
    /// </summary>
    public static AndroidManager Create()
    {
        if (m_Instance == null)
        {
            var go = GameObject.Find("AndroidManager");
            if (go != null)
            {
                m_Instance = go.GetComponent<AndroidManager>();
            }
        }
        if (m_Instance == null)
        {
            var prefab = Resources.Load<AndroidManager>("MobileManager/AndroidManager");
            AndroidManager go = Instantiate(prefab);
            go.name = "AndroidManager";
            m_Instance = go.GetComponent<AndroidManager>();
        }
        return m_Instance;
    }

    private void Awake()
    {
        m_Instance = this;
        // Keeps the bridge and its stored callbacks alive across scene loads.
        DontDestroyOnLoad(this);
        InitData();
    }

    private void InitData()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        if(unityPlayer != null)
        {
            m_JavaObject = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }

    int m_PushIndex = 0;
    string m_PushText;
    public void Push(string push)
    {
        // The same text twice in a row makes no Java call and does not advance the stored counter.
        if (m_PushText == push)
        {
            return;
        }
        // The counter persisted under "Push" cycles 1..4: a stored 4 resets to 0 and is then
        // incremented to 1, while a stored 2 becomes 3.
        m_PushIndex = PlayerPrefs.GetInt("Push");
        if (m_PushIndex >= 4)
        {
            m_PushIndex = 0;
        }
        m_PushText = push;
        m_PushIndex++;
        PlayerPrefs.SetInt("Push", m_PushIndex);
        PlayerPrefs.Save();
        m_JavaObject.Call("GetPushText", new object[] { m_PushText});
    }

    public void CheckPoint(string type,string source,string remark,string number)
    {
        m_JavaObject.Call("CheckPoint", new object[] { type, source, remark, number });
    }

    public void EventLabel(string eventID, string label)
    {
        m_JavaObject.Call("EventLabel", new object[] { eventID,label });
    }

    public void EventMap(string eventID, string key, string value)
    {
        m_JavaObject.Call("EventMap", new object[] { eventID, key, value });
    }

    public void EventMapValue(string eventID, string key, string value, int duration)
    {
        m_JavaObject.Call("EventMapValue", new object[] { eventID, key, value ,duration});
    }

    public void ShowIntersAds()
    {
        m_JavaObject.Call("ShowAds", new object[] { string.Empty, "2", string.Empty });
    }

    public void ShowBanner()
    {
        m_JavaObject.Call("ShowAds", new object[] { string.Empty, "15", string.Empty });
    }

    public void CloseBanner()
    {
        m_JavaObject.Call("ShowAds", new object[] { string.Empty, "16", string.Empty });
    }

    public void NoAds(bool isNoAds)
    {
        if (isNoAds)
        {
            m_JavaObject.Call("ShowAds", new object[] { string.Empty, "18", "true" });
        }
        else
        {
            m_JavaObject.Call("ShowAds", new object[] { string.Empty, "18", "false" });
        }
    }


    public void CheckRunTime(string tip, float playTime)
    {
        string log = "---->>>> " + tip + " -->> " + playTime.ToString("0.000");
        m_JavaObject.Call("CheckRunTime", new object[] { log });
    } 

    private static System.Action<bool> VideoNeedDownloadCallBack;
    /// <summary>
    /// The answer arrives through VideoNeedDownload, which is named as the first argument.
    /// </summary>
    public  void VideoAdsIsNeedToDownload(System.Action<bool> callback)
    {
        VideoNeedDownloadCallBack = callback;
        m_JavaObject.Call("ShowAds", new object[] { "VideoNeedDownload", "17", string.Empty });
    }

    public void VideoNeedDownload(string finish)
    {
        if(VideoNeedDownloadCallBack != null)
        {
            VideoNeedDownloadCallBack(finish == "true");
        }
    }

    public void ShowMoreGamesAds()
    {
        m_JavaObject.Call("ShowAds", new object[] { string.Empty, "5", string.Empty });
    }

    public void ShowLog(string log)
    {
        m_JavaObject.Call("ShowLog", new object[] { log});
    }


    private static System.Action<bool> VideoAdsReadyCallBack;
    /// <summary>
    /// The callback is stored before the Java call so the reply through VideoAdsIsReadyCallback
    /// finds it; that reply passes true only for the exact string "true".
    /// </summary>
    public void VideoAdsIsReady(string showType, System.Action<bool> callback)
    {
        VideoAdsReadyCallBack = callback;
        m_JavaObject.Call("ShowAds", new object[] { "VideoAdsIsReadyCallback", "8", showType });
    }
    public void ShowVideoAds_Down(string showType, System.Action<bool> callback)
    {
        // Plays only after a positive readiness answer. The play callback is stored just before
        // the play request so WatchVideoCallback reports this request; otherwise VideoIsNotReady
        // fires and the given callback is never called.
        VideoAdsIsReady(showType, (ready) => {
            if (ready)
            {
                VideoAdsCallBack = callback;
                m_JavaObject.Call("ShowAds", new object[] { "WatchVideoCallback", "14", showType });
            }
            else
            {
                if (VideoIsNotReady != null)
                {
                    VideoIsNotReady.Invoke();
                }
            }
        });
    }

    public void VideoAdsIsReadyCallback(string finish)
    {
        if(VideoAdsReadyCallBack != null)
        {
            VideoAdsReadyCallBack(finish == "true");
        }
    }


    private static System.Action<bool> VideoAdsCallBack;
    /// <summary>
    /// Same flow as ShowVideoAds_Down, but with a different action code in the play request.
    /// </summary>
    public void ShowVideoAds(string showType, System.Action<bool> callback)
    {
        VideoAdsIsReady(showType, (ready) =>
        {
            if (ready)
            {
                VideoAdsCallBack = callback;
                m_JavaObject.Call("ShowAds", new object[] { "WatchVideoCallback", "7", showType });
            }
            else
            {
                if (VideoIsNotReady != null)
                {
                    VideoIsNotReady.Invoke();
                }
            }
        });
    }

    public void WatchVideoCallback(string finish)
    {
        if(VideoAdsCallBack != null)
        {
            VideoAdsCallBack(finish == "true");
        }
    }

    private static string payID;
    private static System.Action<string> PaymentCallBack;
    /// <summary>
    /// Success and failure share one callback: PaymentSuccess passes the item id, and PaymentFail
    /// passes an empty string and ignores its own argument.
    /// </summary>
    public void Payment(string itemID,System.Action<string> callback)
    {
        PaymentCallBack = callback;
        m_JavaObject.Call("Payment", new object[] {itemID});
    }

    public void PaymentSuccess(string itemID)
    {
        if (PaymentCallBack != null)
        {
            PaymentCallBack(itemID);
        }
    }

    public void PaymentFail(string fail)
    {
        if (PaymentCallBack != null)
        {
            PaymentCallBack(string.Empty);
        }
    }


    public void ShowRateUs()
    {
        m_JavaObject.Call("ShowAds", new object[] { string.Empty, "20", string.Empty });
    }
    
    /// <summary>
    /// Static shortcut that needs the singleton to exist; it returns the activity's boolean answer.
    /// </summary>
    public static bool CheckNotify()
    {
        return m_Instance.m_JavaObject.Call<bool>("CheckNotifyReceive");
    }
}
