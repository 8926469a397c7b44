/*
 * Start panel that holds the mute, no-ads and play buttons and the three camera-effect toggles. It
 * finds or creates a single instance under UICanvas. Mute state lives in GameManager.userData and
 * is applied to the audio categories through isMute. Each effect toggle mirrors its
 * Model_ChangeCameraState.ShowEffect into the matching flag on Model_CameraController, either in
 * bulk in CheckEffect or one at a time in the Active*Effect methods.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//开始面板
public class Panel_Open : PanelView
{
    [SerializeField] private Button m_musicBtn;
    [SerializeField] private Button m_nodasBtn;
    [SerializeField] private Button m_playBtn;
    [SerializeField] private Image m_logo;
    [SerializeField] private GameObject m_musicOff;
    [SerializeField] private Model_ChangeCameraState m_EffectBloom;
    [SerializeField] private Model_ChangeCameraState m_EffectPixel;
    [SerializeField] private Model_ChangeCameraState m_EffectSaturation;
    private static Panel_Open m_Instance;
    public bool isMute
    {
        get
        {
            // The stored flag is the source of truth, and the setter writes it back after changing
            // the audio.
            return GameManager.userData.isMute;
        }
        set
        {
            if (value)
            {
                m_musicOff.SetActive(true);
                // Muting sets both the SFX and Music categories to 0, and unmuting sets both back
                // to 1. Per-category volumes other than 0 and 1 are not kept.
                AudioController.SetCategoryVolume("SFX", 0);
                AudioController.SetCategoryVolume("Music", 0);
            }
            else
            {
                m_musicOff.SetActive(false);
                AudioController.SetCategoryVolume("SFX", 1);
                AudioController.SetCategoryVolume("Music", 1);
            }
            GameManager.userData.isMute = value;
        }
    }
    public static Panel_Open GetInstance()
    {
        if (m_Instance == null)
        {
            // The same lookup as Panel_Fail: an active UICanvas is found first, then an existing
            // child panel, even an inactive one, and the prefab is loaded only as a fallback.
            Transform trans = GameObject.Find("UICanvas").transform.Find("Panel_Open");
            if (trans == null)
            {
                m_Instance = Instantiate(Resources.Load<Panel_Open>("Panel/Panel_Open"));
            }
            else
            {
                m_Instance = trans.GetComponent<Panel_Open>();
            }
        }
        return m_Instance;
    }
    void Start()
    {
        // Running the setter with the saved value makes the mute icon and audio volumes match the
        // stored state when the panel starts.
        isMute = GameManager.userData.isMute;
        m_musicBtn.onClick.AddListener(() =>
        {
            Debug.Log("是否无广告" + GameManager.userData.NoAds);
            isMute = !isMute;
            AudioController.Play("clickButton");
        });
        m_nodasBtn.onClick.AddListener(() =>
        {
            // The no-ads flag is set only inside the purchase callback, so a failed or cancelled
            // purchase changes nothing here.
            MobileManager.UseRMBBuy("com.example.helixrush_noads", (string name) =>
            {
                GameManager.userData.NoAds = true;
                MobileManager.NoAds(true);
            });
            AudioController.Play("clickButton");
        });
        m_playBtn.onClick.AddListener(() => {
            // Play only hides this panel; the game start itself is handled by other code.
            gameObject.SetActive(false);                      
        });
    }

    private void OnEnable()
    {
    }
    //和教程互变
    public void HidePanel()
    {
        gameObject.SetActive(false);
        // Hiding the panel shows the tutorial with true, and ShowTutorialPanel calls the same
        // method with false.
        GameManager.ui.ShowTutorial(true);
    }
    public void ShowTutorialPanel()
    {
        GameManager.ui.ShowTutorial(false);
    }
    //和游戏开始页互变
    public void ShowPanel()
    {
        gameObject.SetActive(true);
        // The three effect toggles are visible only once Panel_Tutorial.hasChecked is true.
        m_EffectBloom.gameObject.SetActive(Panel_Tutorial.hasChecked);
        m_EffectPixel.gameObject.SetActive(Panel_Tutorial.hasChecked);
        m_EffectSaturation.gameObject.SetActive(Panel_Tutorial.hasChecked);
        CheckEffect();
    }
    /// <summary>
    /// 检查效果开关
    /// </summary>
    public void CheckEffect()
    {
        int level = GameManager.userData.level;
        // Each state checks the current level first, so the ShowEffect values copied to the camera
        // below reflect that level.
        m_EffectBloom.CheckLevel(level);
        m_EffectPixel.CheckLevel(level);
        m_EffectSaturation.CheckLevel(level);
        Model_CameraController.Instance.showBloom = m_EffectBloom.ShowEffect;
        Model_CameraController.Instance.showPixelate = m_EffectPixel.ShowEffect;
        Model_CameraController.Instance.showVibrance = m_EffectSaturation.ShowEffect;
    }
    public void ActiveSaturationEffect()
    {
        Debug.Log("效果一");
        // Each toggle does nothing while its state's canCheck is false. Otherwise it flips
        // ShowEffect and pushes the new value to the camera at once. The bloom and pixel toggles
        // below work the same way.
        if(m_EffectSaturation.canCheck == false)
        {
            return;
        }
        m_EffectSaturation.ShowEffect = !m_EffectSaturation.ShowEffect;
        Model_CameraController.Instance.showVibrance = m_EffectSaturation.ShowEffect;
    }
    public void ActiveBloomEffect()
    {
        Debug.Log("效果二");
        if (m_EffectBloom.canCheck == false)
        {
            return;
        }
        m_EffectBloom.ShowEffect = !m_EffectBloom.ShowEffect;
        Model_CameraController.Instance.showBloom = m_EffectBloom.ShowEffect;
    }
    public void ActivePixelEffect()
    {
        Debug.Log("效果三");
        if (m_EffectPixel.canCheck == false)
        {
            return;
        }
        m_EffectPixel.ShowEffect = !m_EffectPixel.ShowEffect;
        Model_CameraController.Instance.showPixelate = m_EffectPixel.ShowEffect;
    }
}
