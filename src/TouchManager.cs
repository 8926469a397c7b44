/*
 * Turns horizontal drags into rotation of the cylinder transform. A touch down records the current
 * angle as m_TouchDegree. Each move then sets the angle to that start value minus the drag offset
 * times m_PerDegree, so one screen width of drag turns m_ScreenWidthDegree degrees scaled by
 * rotateSpeed. Down and move events are ignored after game over, and in super mode unless
 * superSpeedCanRotate is set.
 */
using BraraNex.TouchManager;
using UnityEngine;

public class TouchManager : MonoBehaviour
{
    [SerializeField]
    private Transform m_Cylinder;
    private BraraNex.TouchManager.TouchManager m_Manager;
    [SerializeField]
    private float m_ScreenWidthDegree = 360;
    private float m_PerDegree;
    private float m_TouchDegree;

    /// <summary>
    /// 记录每次旋转的角度
    /// </summary>
    private float m_Degree = float.NaN;
    public float worldDegree
    {
        get
        {
            return m_Degree;
        }
        set
        {
            // m_Degree starts as NaN, which equals nothing, so the first assignment in Start takes
            // effect; a value of exactly 360 is dropped.
            if (m_Degree == value || value == 360f)
            {
                return;
            }
            m_Degree = value;
            m_Cylinder.localRotation = Quaternion.Euler(0, m_Degree, 0);
        }
    }

    bool isStable = true;
    static float inter_time = 30f;
    void Start()
    {
        m_Manager = BraraNex.TouchManager.TouchManager.instance;
        m_Manager.onTouchDown2D.AddListener(OnTouchDown);
        m_Manager.onTouchMove.AddListener(OnTouchMove);
        m_Manager.onTouchUp.AddListener(delegate(int index)
        {
            isStable = true;
            inter_time = 30f;
        });
        // Example: a 1080-pixel-wide screen, 360 degrees and rotateSpeed 1 give 1/3 degree per
        // pixel, so a 270-pixel drag turns the cylinder 90 degrees.
        m_PerDegree = m_ScreenWidthDegree / Screen.width * GameManager.value.rotateSpeed;
        worldDegree = 0;
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    public void InitData()
    {
        // Resets the angle to 0 through the field, skipping the setter's checks.
        m_Degree = 0;
        m_Cylinder.localRotation = Quaternion.Euler(0, m_Degree, 0);
    }



    /// <summary>
    /// 用户点击屏幕
    /// </summary>
    void OnTouchDown(Collider2D collider, int touchID)
    {
        if (!GameManager.value.superSpeedCanRotate && PlatChange.GetInstance().isSuper)
        {
            return;
        }

        if (GameManager.mainLogic.gameOver)
            return;

        m_TouchDegree = worldDegree;

        isStable = false;

        Ball.Instance.StartToDrop();
        if (Panel_Open.GetInstance().gameObject.activeInHierarchy)
            Panel_Open.GetInstance().HidePanel();
    }

    /// <summary>
    /// 用户滚动屏幕
    /// </summary>
    void OnTouchMove(Vector2 offsetValue, int touchID)
    {
        isStable = false;

        if (!GameManager.value.superSpeedCanRotate && PlatChange.GetInstance().isSuper)
        {
            return;
        }

        if (GameManager.mainLogic.gameOver)
            return;

        float per = offsetValue.x * m_PerDegree;

        worldDegree = m_TouchDegree - per;
    }

    void Update()
    {
    }
}
