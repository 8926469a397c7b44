/*
 * Level-complete popup driven by OnEnable: the layer scales in, holds, and scales out, then the
 * game advances a level and the panel hides itself. Enabling it also triggers the ad, the rate
 * prompt and the level analytics.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Panel_Success : PanelView {

    [SerializeField]
    private Text m_text;
    [SerializeField]
    private Transform m_Layer;

    private static Panel_Success m_Instance;
    /// <summary>
    /// Looks for a child named "Panel_Success" under "UICanvas" first; the prefab is instantiated
    /// only when none exists.
    /// </summary>
    public static Panel_Success GetInstance()
    {
        if (m_Instance == null)
        {
            var obj = GameObject.Find("UICanvas").transform.Find("Panel_Success");
            if (obj == null)
            {
                m_Instance = Instantiate<Panel_Success>(Resources.Load<Panel_Success>("Panel/Panel_Success"));
            }
            else
            {
                m_Instance = obj.GetComponent<Panel_Success>();
            }
        }
        return m_Instance;
    }

    public string Success
    {
        set
        {
            m_text.text = "<color=#00ffffff>"+value+"</color> <size=8>LEVEL <color=#00ffffff>PASSED!</color></size>";
        }
    }

    private void OnEnable()
    {
        m_Layer.localScale = Vector3.zero;
        // Timeline: 0.5 s scale-in, 1.5 s delay, 0.5 s scale-out, so GoNextLevel runs about 2.5 s
        // after enabling.
        m_Layer.DOScale(1f, 0.5f).SetUpdate(true).SetEase(Ease.OutBack).OnComplete(delegate
        {
            m_Layer.DOScale(0f, 0.5f).SetUpdate(true).SetEase(Ease.InBack).SetDelay(1.5f).OnComplete(delegate
            {
                GameManager.mainLogic.GoNextLevel();
                gameObject.SetActive(false);
            });
        });

        Debug.Log("Win "+GameManager.userData.level);
        if (GameManager.userData.level > 0){
            MobileManager.ShowInterstitial(GameManager.userData.NoAds);
        }
        // Shows the rate prompt when level+1 is a multiple of 3, for example at levels 2, 5 and 8.
        if ((GameManager.userData.level+1) % 3 ==0){
            MobileManager.ShowRateUs();
        }
        MobileManager.EventMap("level_x","level", GameManager.userData.level.ToString());
    }
}
