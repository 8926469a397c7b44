/*
 * Static facade that game code calls for ads, analytics, push text, rate prompts and purchases;
 * each call forwards to the AndroidManager created in Awake. Around rewarded video it adds UI
 * hooks: WaitForShowVideo before a request, ShowVideoComplete after a result or a not-ready
 * answer, and VideoIsNotReady when no video is available. The static members read m_Instance
 * directly, so GetInstance or a scene object must have run Awake first.
 */
using UnityEngine;
using UnityEngine.Events;

public class MobileManager : MonoBehaviour {
    private static MobileManager m_Instance;
    private AndroidManager m_AndroidManager;

    /// <summary>
    /// Looks for a scene object named "MobileManager" before instantiating the Resources prefab;
    /// either way, Awake also assigns the singleton.
    /// </summary>
    public static MobileManager GetInstance()
    {
        if (m_Instance == null)
        {
            GameObject go = GameObject.Find("MobileManager");
            if (go != null)
            {
                m_Instance = go.GetComponent<MobileManager>();
            }
        }

        if (m_Instance == null)
        {
            var prefab = Resources.Load<MobileManager>("MobileManager/MobileManager");
            MobileManager go = Instantiate(prefab);
            go.name = "MobileManager";
            m_Instance = go.GetComponent<MobileManager>();
        }
        return m_Instance;
    }

    private void Awake()
    {
        m_Instance = this;
        DontDestroyOnLoad(this);
        // Created here so the Android bridge exists before any static call forwards to it.
        m_AndroidManager = AndroidManager.Create();
        // On a not-ready video both events fire, so a waiting indicator opened through
        // WaitForShowVideo is also closed.
        m_AndroidManager.VideoIsNotReady = delegate() {
            if(VideoIsNotReady != null)
            {
                VideoIsNotReady();
            }
            if(ShowVideoComplete != null)
            {
                ShowVideoComplete();
            }
        };
    }

    public UnityAction VideoIsNotReady;
    public UnityAction WaitForShowVideo;
    public UnityAction ShowVideoComplete;
    
    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Pushes go through the repeat check and the counter in AndroidManager.Push.
    /// </summary>
    public static void Push(string push)
    {
        m_Instance.m_AndroidManager.Push(push);
    }

    public static void CheckPoint(string type, string source = "", string remark = "", string number = "")
    {
        m_Instance.m_AndroidManager.CheckPoint(type, source, remark, number);
    }

    public static void NoAds(bool isNoAds)
    {
        Debug.Log("+++++" + m_Instance.m_AndroidManager);
        m_Instance.m_AndroidManager.NoAds(isNoAds);
    }
    
    public  static void ShowMoreGamesAds()
    {
        m_Instance.m_AndroidManager.ShowMoreGamesAds();
    }

    public static void ShowLog(string log)
    {
        m_Instance.m_AndroidManager.ShowLog(log);
    }

    public static void ShowBanner()
    {
        m_Instance.m_AndroidManager.ShowBanner();
    }
    public static void CloseBanner()
    {
        m_Instance.m_AndroidManager.CloseBanner();

    }
    
    /// <summary>
    /// Passing true, meaning the player has no-ads, skips the interstitial entirely.
    /// </summary>
    public static void ShowInterstitial(bool isNoAds)
    {
        if (isNoAds)
        {
            return;
        }
        m_Instance.m_AndroidManager.ShowIntersAds();
    }

    public static void CheckRunTime(string tip,float playTime)
    {
        m_Instance.m_AndroidManager.CheckRunTime(tip, playTime);
    }

    /// <summary>
    /// The order is WaitForShowVideo, then the readiness check and play; on the play result
    /// ShowVideoComplete fires before the caller's callback. If the video is not ready, the
    /// caller's callback is not called and only the events set up in Awake fire.
    /// </summary>
    public static void ShowVideo(string showType, UnityAction<bool> callback)
    {
        if(m_Instance.WaitForShowVideo != null)
        {
            m_Instance.WaitForShowVideo();
        }
        m_Instance.m_AndroidManager.ShowVideoAds(showType, (success)=> {
            if(m_Instance.ShowVideoComplete != null)
            {
                m_Instance.ShowVideoComplete();
            }
            if(callback != null)
            {
                callback(success);
            }
        });
    }

    public static void ShowRateUs()
    {
        m_Instance.m_AndroidManager.ShowRateUs();
    }

    public static void EventLabel(string eventID, string label)
    {
        m_Instance.m_AndroidManager.EventLabel(eventID, label);
    }

    public static void EventMap(string eventID, string key, string value)
    {
        m_Instance.m_AndroidManager.EventMap(eventID, key, value);
    }

    public static void EventMapValue(string eventID, string key, string value, int duration)
    {
        m_Instance.m_AndroidManager.EventMapValue(eventID, key, value, duration);
    }

    public static void VideoAdsIsReady(string showType, UnityAction<bool> callback)
    {
        m_Instance.m_AndroidManager.VideoAdsIsReady(showType, (success) => {
            if (callback != null)
            {
                callback(success);
            }
        });
    }

    public static void VideoAdsIsNeedToDownload(UnityAction<bool> callback)
    {
        m_Instance.m_AndroidManager.VideoAdsIsNeedToDownload((isNeed) => {
            if (callback != null)
            {
                callback(isNeed);
            }
        });
    }

    /// <summary>
    /// Unlike ShowVideo, this raises no WaitForShowVideo before the request and no
    /// ShowVideoComplete on a play result.
    /// </summary>
    public static void ShowVideo_Down(string showType, UnityAction<bool> callback)
    {
        m_Instance.m_AndroidManager.ShowVideoAds_Down(showType, (success) => {
            if (callback != null)
            {
                callback(success);
            }
        });
    }

    /// <summary>
    /// Failures arrive as an empty id and are dropped here, so the callback runs only for a
    /// successful purchase.
    /// </summary>
    public static void UseRMBBuy(string productID,UnityAction<string> callback)
    {
        m_Instance.m_AndroidManager.Payment(productID, (payID)=> {
            if (payID != string.Empty)
            {
                if (callback != null)
                {
                    callback(payID);
                }
            } 
        });
    }
}
