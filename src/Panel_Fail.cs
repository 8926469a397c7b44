/*
 * Failure panel shown when a run ends. On enable it records the death event, shows the best-score
 * badge if the caller set IsBest beforehand, and starts a revive countdown while revives remain.
 * Reviving needs a successful rewarded video. A failed video, the Replay button or the countdown
 * reaching zero all lead to RemovePanel, which repeats the level and shows the start panel. The ad
 * path first shows an interstitial when level > 0.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using BraraNex;
//失败面板
public class Panel_Fail : PanelView
{
    [SerializeField] private Button m_ReviveBtn;
    [SerializeField] private Button m_ReplayBtn;
    [SerializeField] private Image m_CountDown;
    [SerializeField] private GameObject m_newRecord;
    [SerializeField] private Text m_record;
    [SerializeField] private Text m_process; 
    private int m_failInter;   
    private bool m_CanTouch;
    public int Progress { set { m_process.text = value + "%"; } }
    public float BestScore { set { m_record.text = value.ToString(); } }
    private bool isBest;
    public bool IsBest { set { isBest = value; }get { return isBest; } }
    void Start()
    {
        // Revive ignores m_CanTouch, so its only gate is whether the button is visible.
        m_ReviveBtn.onClick.AddListener(()=> {
            MobileManager.EventMap("level_x_reborn", "level_reborn", GameManager.userData.level.ToString());
            MobileManager.ShowVideo("1", (bool success) => {
                if (success)
                {
                    Debug.Log("复活");
                    AudioController.Play("clickButton");
                    GameManager.mainLogic.Revive();
                    gameObject.SetActive(false);
                }
                else
                {
                    // The 0.2 s delay comes before the ad, and ActiveAdsAndRemovePanel waits
                    // another 0.3 s before replaying.
                    Invoke("ActiveAdsAndRemovePanel", 0.2f);
                }
            });
        });
        m_ReplayBtn.onClick.AddListener(() => {
            // m_CanTouch is cleared on the first press, so a second press cannot replay the level
            // twice.
            if (!m_CanTouch)
            {
                return;
            }
            m_CanTouch = false;
            Debug.Log("重玩");                   
            ActiveAds();
            RemovePanel();
        });      
    }
    void RemovePanel()
    {        
        AudioController.Play("clickButton");
        GameManager.mainLogic.RepeatCurrentLevel();
        gameObject.SetActive(false);
        Panel_Open.GetInstance().ShowPanel();
        Debug.Log("是否在--" + Panel_Open.GetInstance().gameObject.activeInHierarchy);
    }
    private static Panel_Fail m_Instance;
    public static Panel_Fail GetInstance()
    {
        if(m_Instance == null)
        {
            // GameObject.Find only finds active objects, so UICanvas must be active, but
            // transform.Find also finds the panel while it is inactive. The prefab is loaded only
            // when no such child exists.
            Transform trans = GameObject.Find("UICanvas").transform.Find("Panel_Fail");
            if (trans == null)
            {
                m_Instance = Instantiate(Resources.Load<Panel_Fail>("Panel/Panel_Fail"));
            }
            else
            {
                m_Instance = trans.GetComponent<Panel_Fail>();
            }
        }
        return m_Instance;
    }    
    private void OnEnable()
    {
        Debug.Log("失败了");
        MobileManager.EventMap("level_x_dead_n", "level_x_dead", GameManager.userData.level.ToString());
        m_CanTouch = true;
        if(GameManager.userData.level > 0)
        {
            m_failInter++;
        }
        // isBest is read once and then reset to false, so the caller must set IsBest again before
        // each showing.
        m_newRecord.SetActive(isBest);
        if (isBest)
        {
            BestScore = GameManager.userData.score;
        }
        isBest = false;
        m_ReviveBtn.gameObject.SetActive(true);
        m_CountDown.fillAmount = 1;
        // When no revives remain, the button stays hidden and no countdown starts.
        if(GameManager.mainLogic.ReviveTimes <= 0)
        {
            m_ReviveBtn.gameObject.SetActive(false);
        }
        else
        {
            Invoke("StartCountDown", 0.2f);
        }
    }
    void StartCountDown()
    {
        StartCoroutine(TimeDown());
    }
    void ActiveAds()
    {
        Debug.Log("Fail "+GameManager.userData.level);
        if (GameManager.userData.level > 0)
        {
            Debug.Log("播放插屏+"+GameManager.userData.NoAds);
            MobileManager.ShowInterstitial(GameManager.userData.NoAds);
        }     
    }
    void ActiveAdsAndRemovePanel()
    {
        ActiveAds();
        Invoke("RemovePanel", 0.3f);
    }
    System.Collections.IEnumerator TimeDown()
    {
        while (true)
        {
            yield return new WaitForSecondsRealtime(0.05f);
            // The countdown drops 0.01 every 0.05 s of real time, so it takes about 100 steps,
            // roughly 5 seconds, to empty whatever the timeScale.
            m_CountDown.fillAmount -= 0.01f;
            if(m_CountDown.fillAmount <= 0)
            {
                m_ReviveBtn.gameObject.SetActive(false);
                // Clearing m_CanTouch stops Replay from starting a second removal while the
                // automatic one is pending.
                m_CanTouch = false;
                Invoke("ActiveAdsAndRemovePanel",0.2f);
                break;
            }
        }
    }
    private void OnDisable()
    {
        StopAllCoroutines();
    }
}
