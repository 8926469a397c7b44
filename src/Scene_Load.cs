/*
 * Loading-screen controller. It additively loads the game scene while holding activation back, and
 * shows a bar that scales in, fades in and eases toward the load progress. A polling coroutine
 * feeds progress to a callback at a reduced rate. Once Unity reports 0.9, the bar's target becomes
 * 1. When the bar passes 0.98, activation is allowed. On completion, the camera rig and background
 * objects move into the game scene, this scene is unloaded and the game scene becomes active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Collections;
using Sirenix.OdinInspector;
using System;
using DG.Tweening;

public class Scene_Load : MonoBehaviour
{
    #region Field
    private AsyncOperation m_Async;
    [SerializeField] protected string m_GameSceneName;
    private string m_FlashSceneName;

    private string m_LoadSceneName;
    private LoadSceneMode m_LoadMode;
    [TooltipAttribute("低帧率协同的帧率")]
    [SerializeField] private int m_LowFPS = 30;
    private float m_LowFPSRate;
    [SerializeField] private Transform m_Bar;
    [SerializeField] private Image m_BarSlider;
    [SerializeField] private GameObject m_MainCamera;
    [SerializeField] private GameObject m_BGUI;
    [SerializeField] private GameObject m_BGCamera;

    /// <summary>
    /// 用作判断是否可以加载场景，防止有两个LoadManager
    /// </summary>
    private bool m_IsLoading;

    #endregion

    #region Property
    /// <summary>
    /// 加载的进度
    /// </summary>
    public int progress
    {
        get;
        private set;
    }

    #endregion
    public UnityAction<AsyncOperation> progressCallback;
    private CanvasGroup m_BarGroup;
    [SerializeField]
    private Text m_Version;
    #region UnityMessage

    private void Awake()
    {
        m_IsLoading = false;
        // The scene running at Awake is the loading scene itself, and its name is kept so LoadDone
        // can unload it.
        m_FlashSceneName = SceneManager.GetActiveScene().name;
    }

    private bool m_BarStartFadeIn;
    private bool m_StartLoading;
    private float m_SliderTarget;
    private void Start()
    {      
        m_BarStartFadeIn = false;
        m_StartLoading = false;
        m_BarSlider.fillAmount = 0;
        m_Bar.localScale = new Vector3(0.5f, 0.5f, 1);
        m_BarGroup = m_Bar.GetComponent<CanvasGroup>();
        m_BarGroup.alpha = 0;
        m_BarStartFadeIn = true;

        // The bar only starts tracking progress after its half-to-full scale-in ends, about 0.5 s.
        m_Bar.DOScale(1, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            m_StartLoading = true;
        });

        m_Async = null;
        // The starting target is 0.9, and easing toward 0.9 never reaches the 0.98 threshold. So
        // only the callback raising the target to 1 lets activation happen.
        m_SliderTarget = 0.9f;
        // Load's coroutine yields before polling begins, so the callback assigned just below is
        // already set when the first poll runs.
        Load(m_GameSceneName, LoadSceneMode.Additive);
        progressCallback = (AsyncOperation async) =>
        {
            m_SliderTarget = async.progress;
            // With allowSceneActivation false, Unity's progress stops at 0.9, so reaching 0.9
            // means loading has finished and only activation is left.
            if (m_SliderTarget >= 0.9f)
            {
                m_Async = async;
                m_Async.completed += LoadDone;
                m_SliderTarget = 1f;
                // Polling stops here, and the callback is cleared while it is still running, so it
                // fires only once.
                RemoveLowFPSCoroutine();
            }
        };
        m_Version.text = Application.version;
    }
    private void LoadDone(AsyncOperation async)
    {
        Scene scene = SceneManager.GetSceneByName(m_GameSceneName);
        // The parent of m_MainCamera, m_BGCamera and m_BGUI are moved into the game scene first,
        // so unloading this scene does not destroy them.
        SceneManager.MoveGameObjectToScene(m_MainCamera.transform.parent.gameObject, scene);
        SceneManager.MoveGameObjectToScene(m_BGCamera,scene);
        SceneManager.MoveGameObjectToScene(m_BGUI, scene);
        SceneManager.UnloadSceneAsync(m_FlashSceneName);
        SceneManager.SetActiveScene(scene);
        m_Async.completed -= LoadDone;
        m_Async = null;

    }
    void OnProgressDone()
    {
    }
    private void Update()
    {
        if (m_BarStartFadeIn)
        {
            // With t = 5×deltaTime the alpha closes in on 1 each frame and is snapped to 1 past
            // 0.98. The bar fill below works the same way with t = 2×deltaTime.
            m_BarGroup.alpha = Mathf.Lerp(m_BarGroup.alpha, 1, Time.deltaTime * 5);
            if(m_BarGroup.alpha >= 0.98f)
            {
                m_BarGroup.alpha = 1;
                m_BarStartFadeIn = false;
            }
        }
        if (m_StartLoading)
        {
            m_BarSlider.fillAmount = Mathf.Lerp(m_BarSlider.fillAmount, m_SliderTarget, Time.deltaTime * 2);
            if (m_BarSlider.fillAmount >= 0.98f)
            {
                m_BarSlider.fillAmount = 1;
                m_StartLoading = false;
                // m_Async is the operation kept by the callback at 0.9 or later. This line runs
                // only after the target has reached 1.
                m_Async.allowSceneActivation = true;
                OnProgressDone();
            }
        }
    }

    #endregion

    #region Private Function

    /// <summary>
    /// 加载场景
    /// </summary>
    /// <param name="sceneName">加载场景的名称</param>
    /// <param name="mode">场景加载类型</param>
    public void Load(string sceneName, LoadSceneMode mode = LoadSceneMode.Single, bool isAsync = true)
    {
        // A second Load while one is running is refused with a warning. The flag is cleared only
        // in RemoveLowFPSCoroutine.
        if (m_IsLoading)
        {
            Debug.LogWarning("正在加载场景，不能加载新的场景");
            return;
        }
        m_IsLoading = true;
        m_LoadSceneName = sceneName;
        m_LoadMode = mode;
        progress = 0;

        if (isAsync)
        {
            StartCoroutine(LoadScene());
        }
        else
        {
            SceneManager.LoadScene(sceneName, mode);
        }
    }

    /// <summary>
    /// 加载场景
    /// </summary>
    private IEnumerator LoadScene()
    {
        //等待屏幕渲染之后再加载场景
        yield return new WaitForEndOfFrame();
        m_Async = SceneManager.LoadSceneAsync(m_LoadSceneName, m_LoadMode);
        m_Async.allowSceneActivation = false;

        // With the default of 30, progress is sampled every 1/30 ≈ 0.033 s.
        m_LowFPSRate = 1f / m_LowFPS;
        // Starting the coroutine by name lets StopCoroutine("LowFPSCoroutine") stop it later.
        StartCoroutine("LowFPSCoroutine");
    }
    /// <summary>
    /// 帧数降低协同
    /// </summary>
    private IEnumerator LowFPSCoroutine()
    {
        // The loop ends by itself if m_Async becomes null.
        while (m_Async != null)
        {
            if (progressCallback != null)
            {
                progressCallback(m_Async);
            }
            yield return new WaitForSeconds(m_LowFPSRate);
        }
    }
    public void RemoveLowFPSCoroutine()
    {
        StopCoroutine("LowFPSCoroutine");
        m_IsLoading = false;
        progressCallback = null;
    }
    #endregion

    #region Event Function
    private void OnDestroy()
    {
        StopAllCoroutines();
    }
    #endregion
}
