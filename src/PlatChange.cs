/*
 * Plain singleton, not a MonoBehaviour, that places the cylinder for the two play modes and holds
 * endless-mode score, best score and super energy. In endless mode the cylinder is short and kept
 * below the camera. Otherwise it is tall and fixed at the origin. Unity does not call Update on
 * this class, so outside code must call it each frame. cylinder and player must be assigned before
 * InitData or superEnergy are used.
 */
using UnityEngine;

//实现动态圆柱体与隐藏圆柱体的切换
public class PlatChange
{
    private static PlatChange m_Instance = null;

    public bool isUnlimited;
    public Cylinder cylinder;
    public Ball player;
    public bool isSuper;
    private Transform m_Camera;

    private bool m_Init;

    public int score;
    private int m_BestScore;
    public int m_SuperEnergy;
    public readonly int deep = 6;
    public int passNum = 6;
    private float m_CylinderOffset = -40;

    private string m_ID_Score = "unlimitedScore";

    /// <summary>
    /// 获取平台切换实例
    /// </summary>    
    public static PlatChange GetInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = new PlatChange();
        }
        return m_Instance;
    }   
    /// <summary>
    /// 创建第一个圆柱体
    /// </summary>
    public void InitData(Vector3 playerCorePosition)
    {
        // Only the first call reads the saved best score and the camera and sizes the cylinder, so
        // the mode set then fixes the height and start position for later calls.
        if (!m_Init)
        {
            m_Init = true;
            m_BestScore = PlayerPrefs.GetInt(m_ID_Score, 0);
            m_Camera = GameManager.camera2D.cameraTransform;
            if (isUnlimited)
            {
                cylinder.height = 10;
                // The cylinder starts 40 units below the camera, because m_CylinderOffset is -40.
                cylinder.transform.position = new Vector3(0, m_Camera.position.y + m_CylinderOffset, 0);
            }
            else 
            {
                cylinder.height = 400;
                cylinder.transform.position = Vector3.zero;
            }           
        }
        // Every call resets energy, and endless mode also resets score and pass count.
        if (isUnlimited)
        {
            superEnergy = 0;
            score = 0;
            passNum = 0;
            Debug.Log("无限制模式初始化");
        }
        else
        {
            // Leaving endless mode drops super through the property, which also switches off the
            // ball's and camera's effects.
            superEnergy = 0;
        }
    }
    public void StartGameInitData()
    {
        PlatOver.Instance.Show(!isUnlimited);
    }
    /// <summary>
    /// 移动圆柱体
    /// </summary>
    public void MoveCylinder()
    {
        if (!isUnlimited)
        {
            return;
        }
        // Example: with the camera at y = 100, the cylinder is placed at y = 60 each frame.
        cylinder.transform.position = new Vector3(0, m_Camera.position.y + m_CylinderOffset, 0);
    }
    public void Update()
    {
        MoveCylinder();
    }
    public int bestScore
    {
        get
        {
            return m_BestScore;
        }
        set
        {
            // Best score only rises and is saved at once. With best 50, setting 30 is ignored and
            // setting 80 is stored.
            if(m_BestScore >= value)
            {
                return;
            }
            m_BestScore = value;
            PlayerPrefs.SetInt(m_ID_Score, m_BestScore);
            PlayerPrefs.Save();
        }
    }
    
    /// <summary>
    /// 超级能量
    /// </summary>
    public int superEnergy
    {
        get
        {
            return m_SuperEnergy;
        }
        set
        {
            m_SuperEnergy = value;
            // The value is clamped to 0..100 before the transition checks. For example, 90 + 30
            // becomes 100 and turns super on.
            if (m_SuperEnergy >= 100)
            {
                m_SuperEnergy = 100;
            }
            else if (m_SuperEnergy <= 0)
            {
                m_SuperEnergy = 0;
            }
            // Super turns on only on reaching exactly 100 and off only on falling to 0. Values in
            // between leave the mode unchanged. Writing the public m_SuperEnergy field directly
            // skips both the clamp and these transitions.
            if (isSuper == false && m_SuperEnergy == 100)
            {
                isSuper = true;
                Model_CameraController.Instance.showRadialBlur = true;
                player.ActiveSuper(isSuper);
            }
            else if (isSuper == true && m_SuperEnergy <= 0)
            {
                isSuper = false;
                // Leaving super restores the game's configured time scale.
                Time.timeScale = GameManager.value.timeScale;
                Model_CameraController.Instance.showRadialBlur = false;
                player.ActiveSuper(isSuper);
            }
        }
    }
    public void SubSuperEnergy()
    {
        // Each call costs 20, so five calls take a full 100 back to 0 and end super.
        superEnergy -= 20;
    }
}
