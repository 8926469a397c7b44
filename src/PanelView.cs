using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base for sliding panels. OpenPanel runs PrepareOpen, then slides the panel in from the left and
/// calls OnOpen when done; ClosePanel slides it out to the right, calls OnClose and deactivates it.
/// The tweens use SetUpdate(true), so they ignore Time.timeScale.
/// </summary>
public abstract class PanelView : MonoBehaviour
 {
    [HideInInspector]
    private AudioClip panelMoveAudio;

    //打开View
    public virtual void OpenPanel()
    {
        PrepareOpen();
        ActionIn();
    }

    //View打开的动画效果
    protected void ActionIn()
    {
        // Starts one screen width to the left; the tween below moves it to x 0 over 0.5 s.
        gameObject.transform.localPosition = new Vector3(-Screen.width, 0f, 0f);

        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }
        gameObject.transform.DOLocalMoveX(0f, 0.5f).SetEase(Ease.OutBack).OnComplete(delegate
        {
            OnOpen();
        }).SetUpdate(true);
        // Moves the panel last among its siblings so it draws over them.
        gameObject.transform.SetAsLastSibling();
    }

    //View关闭的动画效果
    protected void ActionOut()
    {
        gameObject.transform.DOLocalMoveX(Screen.width, 0.5f).SetEase(Ease.InBack).OnComplete(delegate
        {
            OnClose();
            gameObject.SetActive(false);
        }).SetUpdate(true);
    }

    public virtual void ClosePanel()
    {
        ActionOut();
    }

    //是否显示界面
    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }
    
    //初始化数据
    protected virtual void InitData()
    {

    }

    #region 生命周期
    /// <summary>
    /// This is not Unity's Awake; InitData runs only when something calls this method.
    /// </summary>
    public virtual void OnAwake()
    {
        InitData();
    }
    public virtual void OnStart()
    {    }
    //打开之前处理什么
    protected virtual void PrepareOpen()
    {

    }

    //打开执行
    protected virtual void OnOpen()
    {

    }

    //关闭前执行
    protected virtual void OnClose()
    {

    }
    #endregion

    //显示当前背景
    public void ShowBg()
    {
        gameObject.transform.SetAsLastSibling();
    }

}
