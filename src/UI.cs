/*
 * In-game HUD: score and best score, level labels, a progress bar whose color steps with progress,
 * floating score popups and the tutorial overlay. Init resets the panels for a new session and
 * shows the opening panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using BraraNex;

public class UI : MonoBehaviour
{

    [SerializeField]
    private CanvasScaler m_CanvasScaler;

    [SerializeField]
    private Text m_CurrentScore;
    [SerializeField]
    private Text m_BestScore;
    [SerializeField]
    private Text m_NextLevel;
    [SerializeField]
    private Text m_CurrentLevel;
    [SerializeField]
    private Image m_ProgressBar;
    [SerializeField]
    private Color[] m_BarColors;
    [SerializeField]
    private Panel_Tutorial m_TutorialPanel;


    public Panel_Open m_open;
    public Panel_Fail m_fail;
    public Panel_Success m_success;

    public void JumpScore(int score, Transform worldObject)
    {
        var pos = Utils.WorldToUI(worldObject, m_CanvasScaler);
        JumpScore jScore = BraraNex.PoolManager.Pool.Spawn("JumpScore").GetComponent<JumpScore>();
        jScore.transform.SetParent(transform);
        // Raised 150 to 299 units above the object's screen position, because the int Random.Range
        // excludes its upper bound.
        jScore.transform.localPosition = pos + Vector3.up * Random.Range(150, 300);
        jScore.Show(score);
    }

    public void UpdateCurrentScore(int score)
    {
        m_CurrentScore.text = string.Empty+score;
        m_CurrentScore.transform.localScale = Vector3.zero;
        m_CurrentScore.transform.DOScale(1f, 0.5f).SetUpdate(true).SetEase(Ease.OutBack);
    }

    public void UpdateBestScore()
    {
        var score = GameManager.userData.score;
        if (score <= 0)
        {
            m_BestScore.text = "0";
        }
        else
        {
            m_BestScore.text = string.Empty + score;
        }
        
    }

    public int level
    {
        set
        {
            // Level is zero-based: level 0 shows current "1" and next "2".
            m_CurrentLevel.text = string.Empty+(value+1);
            m_NextLevel.text = string.Empty+(value + 2);
        }
    }

    /// <summary>
    /// Starting at -1 makes the first progress value always start a color tween.
    /// </summary>
    private int m_ColorIndex = -1;
    public float progress
    {
        set
        {
            m_ProgressBar.fillAmount = value;
            // Progress splits into quarters: 0.3 gives index 1 and 0.6 gives 2; a tween starts
            // only when the quarter changes.
            var index = Mathf.FloorToInt(value*4f);
            if (m_ColorIndex == index)
            {
                return;
            }
            m_ColorIndex = index;
            // Negative progress falls back to the first color.
            if (m_ColorIndex < 0)
            {
                m_ProgressBar.DOColor(m_BarColors[0], 0.5f).SetUpdate(true);
            }
            else
            {
                var endColor = m_BarColors[m_ColorIndex];
                m_ProgressBar.DOColor(endColor, 0.5f).SetUpdate(true);
            }
        }
    }


    public void ShowTutorial(bool isHide = false)
    {
        if (!isHide)
        {
            // isHide is false in this branch, so this always activates the panel before Show
            // animates it.
            m_TutorialPanel.gameObject.SetActive(!isHide);
            m_TutorialPanel.Show();
        }
        else
        {
            m_TutorialPanel.Hide();
        }
    }

    //初始化GUI
    public void Init()
    {
        m_fail.gameObject.SetActive(false);
        m_success.gameObject.SetActive(false);

        // The tutorial is hidden once seen and otherwise shown with its pop-in.
        if (Panel_Tutorial.hasChecked)
        {
            m_TutorialPanel.gameObject.SetActive(false);
        }

        if (!Panel_Tutorial.hasChecked)
        {
            ShowTutorial(false);
        }

        m_open.ShowPanel();
    }
}
