/*
 * Acts as a hub for the other managers. Awake stores itself in a static field and caches the
 * sibling components, which the static properties expose to every other script. It then wires the
 * video callbacks and the banner and no-ads calls on MobileManager. Start initializes the UI and
 * starts a coroutine that, after a short wait, loads level data, starts MainLogic and shows the
 * world. The static properties dereference instance, so they work only after this Awake has run.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public static readonly string no_ads_ID = "com.example.game_noads";

    [SerializeField]
    private UI m_UI;
    public static ValueManager value { get { return instance.m_ValueManager; } }
    public static MainLogic mainLogic { get { return instance.m_MainLogic; } }
    public static CameraManager camera2D { get { return instance.m_CameraManager; } }
    public static UserDataManager userData { get { return instance.m_UserDataManager; } }
    public static TouchManager touch { get { return instance.m_TouchManager; } }
    public static UI ui { get { return instance.m_UI; } }

    void Awake()
    {
        instance = this;
        m_UserDataManager = GetComponent<UserDataManager>();
        m_CameraManager = GetComponent<CameraManager>();
        m_ValueManager = GetComponent<ValueManager>();
        m_MainLogic = GetComponent<MainLogic>();
        m_TouchManager = GetComponent<TouchManager>();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // The world stays inactive until the StartGame coroutine has built the first platforms.
        mainLogic.World.gameObject.SetActive(false);

        CheckMobileManager();

        // After this line, Debug.Log and the other logger calls print nothing.
        Debug.unityLogger.logEnabled = false;
    }



    private void CheckMobileManager()
    {
        var mobileManager = MobileManager.GetInstance();
        mobileManager.WaitForShowVideo = delegate
        {
            // isMute also saves the setting, which ShowVideoComplete reads back: keep the user's.
            bool saved = userData.isMute;
            ui.m_open.isMute = true;
            userData.isMute = saved;
        };
        mobileManager.VideoIsNotReady = delegate
        {
            Debug.LogWarning("视频没有准备好");
        };
        mobileManager.ShowVideoComplete = delegate
        {
            ui.m_open.isMute = userData.isMute;
        };
        // The stored no-ads flag is passed on before the banner is requested.
        MobileManager.NoAds(userData.NoAds);
        MobileManager.Push("Coming on and Relaxing Your Brain");
        MobileManager.ShowBanner();
    }

    // Use this for initialization
    void Start()
    {
        ui.Init();
        Time.timeScale = 1;
        StartCoroutine(StartGame());
    }

    IEnumerator StartGame()
    {
        Debug.Log("游戏初始化1");
        // WaitForSeconds counts scaled time, which Start has just set to 1.
        yield return new WaitForSeconds(0.05f);
        Debug.Log("游戏初始化2");
        // InitLevelData resets revives, score and UI; StartGame then builds the level from the
        // same stored level.
        m_MainLogic.InitLevelData();
        m_MainLogic.StartGame();
        m_MainLogic.World.gameObject.SetActive(true);

        PlatChange.GetInstance().StartGameInitData();
    }

#region 逻辑数据

    ValueManager m_ValueManager;
    MainLogic m_MainLogic;
    CameraManager m_CameraManager;
    UserDataManager m_UserDataManager;
    TouchManager m_TouchManager;
#endregion
}
