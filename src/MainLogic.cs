/*
 * Runs one round of the game: a ball moves down a column of ring platforms spaced m_PlatDistance
 * apart on a cylinder, and this class builds those platforms, keeps score and progress, and
 * handles level end, revive and the move to the next level. Init derives the player,
 * first-platform and cylinder heights from the platform count and clears the old platforms.
 * StartGame then picks colors and spawns the first m_PreparePlatNum rings, and each new value
 * written to arrivePlat spawns the ring that many places further down. The game-start, next-level
 * and repeat paths call InitLevelData before StartGame. The PlatChange singleton shares unlimited
 * mode, super mode and its depth count, which decide how many platforms exist and how the array is
 * kept.
 */
using System.Collections;
using UnityEngine;

public class MainLogic : MonoBehaviour
{
    /// <summary>
    /// 游戏状态
    /// </summary>
    public bool gameOver { get { return m_GameOver; } set { m_GameOver = value; } }

    /// <summary>
    /// 每轮游戏复活的次数
    /// </summary>
    public int ReviveTimes { get { return m_ReviveTimes; } }
    /// <summary>
    /// 圆柱平台高度
    /// </summary>
    [SerializeField]
    private float m_CyliderHeight = 30f;

    /// <summary>
    /// 平台距离；
    /// </summary>
    [SerializeField]
    private float m_PlatDistance = 6f;

    [SerializeField]
    private Ball m_Player;

    [SerializeField]
    private Cylinder m_Cylinder;

    [SerializeField]
    private MeshRenderer m_LevelOver;

    [SerializeField]
    private Transform m_PlatLayer;

    /// <summary>
    /// 关卡色块
    /// </summary>
    private Color[] m_LevelColors;

    /// <summary>
    /// 玩家的初始化位置
    /// </summary>
    private Vector3 m_PlayerCore;

    /// <summary>
    /// 当前平台的颜色
    /// </summary>
    private ValueManager.PlatColor m_PlatColor;

    /// <summary>
    /// 当前关卡复活的次数
    /// </summary>
    private int m_ReviveTimes;

    /// <summary>
    /// Platforms are stored top first, and in level mode the index is the depth. The array is sized
    /// m_PlatNum but filled lazily, so slots not yet spawned are null. In unlimited mode SpawnPlat
    /// and Restart shift it as a window of fixed length.
    /// </summary>
    private Plat[] m_Plats;

    /// <summary>
    /// 游戏状态
    /// </summary>
    private bool m_GameOver;

    /// <summary>
    /// 环路中平台的数量
    /// </summary>
    private int m_PlatNum = 5;

    /// <summary>
    /// 上一次生出炸弹的位置
    /// </summary>
    private int m_LastSpawn;

    /// <summary>
    /// 预先生产圆环的形式
    /// </summary>
    [SerializeField]
    private int m_PreparePlatNum = 6;

    /// <summary>
    /// -1 means no platform has been reached yet; progress is (m_CurrentArrive + 1) / m_PlatNum.
    /// </summary>
    private int m_CurrentArrive = -1;

    /// <summary>
    /// 当前关卡
    /// </summary>
    private int m_CurrentLevel;

    /// <summary>
    /// 当前分数
    /// </summary>
    private int m_CurrentScore;

    /// <summary>
    /// 经过多少环路没有停留
    /// </summary>
    private int m_PassPlatWithOutStop;

    /// <summary>
    /// 第一个平台的高度
    /// </summary>
    private float m_StartPlatY;

    /// <summary>
    /// 出生球的颜色
    /// </summary>
    private Color m_BornColor = Color.white;

    /// <summary>
    /// 当前用户点击了的平台数量
    /// </summary>
    public int arrivePlat
    {
        get { return m_CurrentArrive; }
        set
        {
            // Skipping an unchanged value means CheckShowPlat runs once per newly reached
            // platform.
            if (m_CurrentArrive == value)
                return;

            m_CurrentArrive = value;
            CheckShowPlat();
        }
    }

    /// <summary>
    /// 在当前关卡，没有停留而通过环路的数量
    /// </summary>
    public int passPlatWithOutStop
    {
        get
        {
            // Callers read 0 during super mode, while PassPlat keeps counting and scoring on the
            // field itself.
            if (PlatChange.GetInstance().isSuper)
                return 0;

            return m_PassPlatWithOutStop;
        }
        set { m_PassPlatWithOutStop = value; }
    }

    /// <summary>
    /// 世界集合
    /// </summary>
    public Transform World { get { return m_PlatLayer; } }

    /// <summary>
    /// 当前关卡可以使用颜色的集合
    /// </summary>
    public Color[] levelColors { get { return m_LevelColors; } }

    /// <summary>
    /// CheckShowNotify adds unscaled frame time here and polls AndroidManager each time the total
    /// reaches ShowAdsNotify, which is one second.
    /// </summary>
    public float runTimeNotif = 0;
    readonly float ShowAdsNotify = 1f;

    private void Start()
    {
        //颜色和值，一一对应
        var cylinderColor = 1f / byte.MaxValue; //57 59 66
        // Multiplying by 1/255 maps the byte values into Unity's 0–1 color range.
        m_Cylinder.color = new Color(57 * cylinderColor, 59 * cylinderColor, 66 * cylinderColor);
        //创建平台切换管理脚本

        PlatChange manager = PlatChange.GetInstance();
        // PlatChange receives the cylinder and player before Init, which calls
        // PlatChange.InitData.
        manager.cylinder = m_Cylinder;
        manager.player = m_Player;

        m_Player.jumpForce = m_PlatDistance;
        // The pool of three speed items must exist before any HideAllSuperSpeedItems or
        // ActiveSuperSpeedItem call.
        CreateSuperSpeedItem();

        Init();
    }

    #region 开始游戏相关操作

    /// <summary>
    /// 初始化游戏数据
    /// </summary>
    public void StartGame()
    {
        Debug.Log("开始游戏!!");
        PlatData.GetInstance();
        // Init must run first. It clears old platforms, loads m_LevelColors, which
        // ChangeWorldColor reads, and sets the heights that CreateStartPlat positions from.
        Init();
        ChangeWorldColor();
        CreateStartPlat();

        // Following is switched on after the platforms exist; the camera Init inside Init had
        // turned it off.
        GameManager.camera2D.Follow(true);
        GameManager.touch.InitData();
    }

    /// <summary>
    /// 修改世界的颜色
    /// </summary>
    public void ChangeWorldColor()
    {
        m_PlatColor = GameManager.value.GetLevelColors(m_CurrentLevel);

        // The born color is shared by the ball, the level-over mesh and the depth-0 platform,
        // which CreatePlat colors with the player's color.
        m_BornColor = m_LevelColors[Random.Range(0, m_LevelColors.Length)];

        m_Player.color = m_BornColor;

        m_LevelOver.material.color = m_BornColor;
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    private void Init()
    {
        // NextLevel and Restart wait in real time, so this scale does not stretch them.
        Time.timeScale = GameManager.value.timeScale;
        m_CurrentLevel = GameManager.userData.level;

        m_GameOver = false;
        m_Player.sleep = true;
        m_CurrentArrive = -1;
        m_LastSpawn = 0;


        //当前关卡所有可以使用的颜色
        m_LevelColors = GameManager.value.CurrentLevelColors(m_CurrentLevel);

        //设置当前关卡需要的平台数量
        m_PlatNum = PlatChange.GetInstance().isUnlimited ? PlatChange.GetInstance().deep : Difficult.PlatNum(m_CurrentLevel);
        //设置玩家的位置
        m_PlayerCore = new Vector3(0, m_PlatDistance * 5 + 6 + (m_PlatNum - 5) * m_PlatDistance, -3.5f);
        //设置出生平台的高度
        m_StartPlatY = m_PlayerCore.y - 5 + m_PlatDistance;
        //设置圆柱体的高度
        m_Cylinder.height = m_StartPlatY * 0.1f * 2 + 2;

        // Unlimited mode takes m_PlatNum from PlatChange.deep, and level mode takes it from
        // Difficult. The player height reduces to m_PlatNum * m_PlatDistance + 6. Example with the
        // default spacing 6 and 10 platforms: the player starts at y 66, the first platform height
        // is 66 - 5 + 6 = 67, and depth k sits at 67 - (k + 1) * 6. That puts depth 0 at 61, five
        // below the ball, and depth 9 at 7. The cylinder height is 67 * 0.2 + 2 = 15.4.
        Debug.LogFormat("当前等级{0},平台的数量{1}，玩家初始位置{2}, 当前平台可以使用的颜色数量{3}", m_CurrentLevel, m_PlatNum, m_PlayerCore, m_LevelColors.Length);

        m_PassPlatWithOutStop = 0;

        m_Player.transform.localPosition = m_PlayerCore;
        // The camera starts 8 units above the player; outside unlimited mode CameraManager stops
        // following once it is at 20 or lower.
        GameManager.camera2D.SetPosition(m_PlayerCore.y + 8);

        GameManager.camera2D.Init();


        m_Player.ActiveSuper(false);

        PlatChange.GetInstance().InitData(m_PlayerCore);
        // Old platforms are removed and the array is set to null; StartGame's CreateStartPlat
        // builds the new set afterwards.
        ClearPlat();
    }

    /// <summary>
    /// 当前关卡初始化数据
    /// </summary>
    public void InitLevelData()
    {
        m_ReviveTimes = 1;//当前这一关，每个人一共可以拥有一次复活的机会
        m_CurrentScore = 0;
        m_CurrentLevel = GameManager.userData.level;

        GameManager.ui.level = m_CurrentLevel;
        GameManager.ui.progress = 0;
        GameManager.ui.UpdateBestScore();
        GameManager.ui.UpdateCurrentScore(m_CurrentScore);
    }
    #endregion

    #region 操作方法


    /// <summary>
    /// 通过圆环
    /// </summary>
    public void PassPlat()
    {
        // Each ring passed without stopping adds (level + 1) times the running streak. At level 2
        // the first three rings score 3, 6 and 9, for 18 in total.
        m_PassPlatWithOutStop++;
        var currentAdd = (m_CurrentLevel + 1) * m_PassPlatWithOutStop;
        m_CurrentScore = m_CurrentScore + currentAdd;

        var manage = PlatChange.GetInstance();
        // Passing rings in super mode drains super energy through PlatChange.
        if (manage.isSuper)
        {
            manage.SubSuperEnergy();
        }

        if (manage.isUnlimited)
        {
            // Unlimited mode keeps its pass count and scores in PlatChange, with bestScore set to
            // the current score on every pass; level mode stores the score in user data instead.
            manage.passNum++;
            manage.score = m_CurrentScore;
            manage.bestScore = m_CurrentScore;
            GameManager.ui.UpdateCurrentScore(m_CurrentScore);
            GameManager.ui.JumpScore(currentAdd, m_Player.transform);
        }
        else
        {
            GameManager.userData.score = m_CurrentScore;

            // Example: having reached index 4 of 10 platforms shows progress 0.5.
            GameManager.ui.progress = (float)(m_CurrentArrive + 1) / m_PlatNum;
            GameManager.ui.UpdateCurrentScore(m_CurrentScore);
            GameManager.ui.JumpScore(currentAdd, m_Player.transform);
        }


    }

    public void JumpScore()
    {
        // Same score step as PassPlat, but with no super energy, PlatChange or UI update.
        m_PassPlatWithOutStop++;
        var currentAdd = (m_CurrentLevel + 1) * m_PassPlatWithOutStop;
        m_CurrentScore = m_CurrentScore + currentAdd;
    }


    #endregion

    #region 游戏状态选择、关卡选择；
    private void Update()
    {
        // PlatChange's per-frame logic is driven from this Update.
        PlatChange.GetInstance().Update();
        CheckShowNotify();
    }


    void CheckShowNotify()
    {
        // Unscaled time keeps the one-second poll steady when the game is slowed or paused.
        runTimeNotif += Time.unscaledDeltaTime;

        if (runTimeNotif < ShowAdsNotify)
        {
            return;
        }

        if (AndroidManager.CheckNotify())
        {

        }

        runTimeNotif = 0;
    }

    /// <summary>
    /// 游戏结束的时候调用
    /// </summary>
    /// <param name="success"></param>
    public void GameOver(bool success)
    {
        m_GameOver = true;
        // gameOver makes TouchManager ignore touch down and move until Restart or Init clears it.
        m_Player.sleep = true;

        if (success)
        {
            Debug.Log("关卡成功");
            AudioController.Play("nextLevel");
            GameManager.camera2D.Shake(false, true);
            // Invoke finds the method by name after 0.4 seconds of scaled time, so renaming
            // ActiveSuccessPanel or ActiveFailPanel stops the panels from opening.
            Invoke("ActiveSuccessPanel", 0.4f);
        }
        else
        {
            AudioController.Play("gameOver");
            GameManager.camera2D.Shake(false,false);
            Invoke("ActiveFailPanel", 0.4f);
        }
    }

    /// <summary>
    /// 当前关卡成功
    /// </summary>
    private void ActiveSuccessPanel()
    {
        GameManager.ui.m_success.gameObject.SetActive(true);
        // The panel shows the stored level plus one; GoNextLevel raises the stored level after
        // this panel appears.
        GameManager.ui.m_success.Success = (GameManager.userData.level + 1).ToString();
    }

    /// <summary>
    /// 当前关卡失败
    /// </summary>
    private void ActiveFailPanel()
    {
        GameManager.ui.m_fail.gameObject.SetActive(true);

        var progress = (float)(m_CurrentArrive + 1) / m_PlatNum;
        // Example: index 4 reached out of 10 platforms shows 50.
        GameManager.ui.m_fail.Progress = (int)(progress * 100);
    }


    /// <summary>
    /// 进入下一关
    /// </summary>
    public void GoNextLevel()
    {
        // The level is raised before InitLevelData, so the UI and score reset read the new level.
        GameManager.userData.level++;
        HideAllSuperSpeedItems();
        InitLevelData();
        // The coroutine is started by name, so NextLevel must keep that name.
        StartCoroutine("NextLevel");
    }

    public void RepeatCurrentLevel()
    {
        Debug.Log("重复当前关卡");
        HideAllSuperSpeedItems();
        InitLevelData();
        StartCoroutine("NextLevel");
    }
    #endregion

    #region 复活操作
    /// <summary>
    /// 复活当前关卡
    /// 1、复活之后，矩形会从当前第一个平台如今第一平台向下生成
    /// 2、圆柱不会改变颜色
    /// 3、游戏继续，等级高了之后可以重复之前的操作
    /// </summary>
    public void Revive()
    {
        // InitLevelData grants one revive per level; once it is used, Revive restarts the level
        // instead.
        if (m_ReviveTimes > 0)
        {
            Debug.Log("当前通过的平台序列号" + m_CurrentArrive + "复活");
            StartCoroutine("Restart");
            m_ReviveTimes--;//复活之后更新复活次数
        }
        else
        {
            RepeatCurrentLevel();
        }
    }
    #endregion

    #region 游戏逻辑
    /// <summary>
    /// 进入下一关的协程
    /// </summary>
    /// <returns></returns>
    IEnumerator NextLevel()
    {
        // Real-time wait, unaffected by Time.timeScale; PlatChange.StartGameInitData runs after
        // StartGame has built the new platforms.
        yield return new WaitForSecondsRealtime(0.1f);
        StartGame();

        PlatChange.GetInstance().StartGameInitData();
    }


    /// <summary>
    /// 当前关卡复活的协程 
    /// </summary>
    /// <returns></returns>
    IEnumerator Restart()
    {
        yield return new WaitForSecondsRealtime(0.1f);

        // The three pooled speed items are hidden before the platforms are rebuilt.
        HideAllSuperSpeedItems();

        m_GameOver = false;

        GameManager.touch.InitData();

        // This is a copy because the unlimited branch below rewrites m_CurrentArrive.
        int _currentArrive = m_CurrentArrive;

        Vector3 _currentPosition;
        // Level mode replaces the platform the ball last reached with a rebuilt one at the same
        // depth: player-colored, with base platform data and zero rotation. Because level 0 is
        // passed, depths 1 and 3 still get CreatePlat's scripted mini colors.
        if (!(PlatChange.GetInstance().isUnlimited))
        {
            //更新的设置下一个平台，更新当前小球所在的平台
            //获得当前圆环的位置
            _currentPosition = m_Plats[_currentArrive + 1].transform.position;
            //让当前的平台变成第一个平台
            m_Plats[_currentArrive] = CreatePlat(0, _currentArrive, true);
            m_Plats[_currentArrive].transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        else
        {
            //让当前环前移
            m_CurrentArrive = 0;
            _currentArrive = m_CurrentArrive;
            //让原来的第一个元素出列
            int loop;
            int curTotalArrive = m_Plats.Length - 1;
            // Unlimited mode drops the last platform, moves every other one down a slot and one
            // spacing lower, and inserts a rebuilt platform at index 0. With 10 slots, the old
            // slots 0–8 become 1–9.
            m_Plats[curTotalArrive].Remove();

            Plat[] plats = m_Plats;
            //以元素的数量为准开辟新的数组，
            m_Plats = new Plat[curTotalArrive + 1];

            //让当前位置的平台下降一个平台
            for (loop = 0; loop < curTotalArrive; loop++)
            {
                Plat _plat = plats[loop];
                _plat.index = loop + 1;
                // Slot loop + 1 sits at m_StartPlatY - (loop + 2) * m_PlatDistance, the same
                // height CreatePlat gives that depth.
                _plat.transform.position = new Vector3(0, m_StartPlatY - (loop + 2) * m_PlatDistance, 0);
                m_Plats[loop + 1] = _plat;
            }

            //从头部插入一个平台
            m_Plats [0] = CreatePlat(0, _currentArrive, true);
            m_Plats [0].transform.localRotation = Quaternion.Euler(Vector3.zero);
            //使用第一个平台的位置做参考坐标系（让自己的pos = 第一个平台的pos + 一个平台距离）
            _currentPosition = new Vector3(0, m_Plats [0].transform.position.y - 5, 0);
            // This writes the field, not arrivePlat, so no CheckShowPlat spawn happens here. The
            // ball is still placed using the copy, which is 0.
            m_CurrentArrive = curTotalArrive;
        }

        //让最高平台的下层为当前圆环，让小球可以自动下落
        m_Player.transform.position = new Vector3(m_Player.transform.position.x,
                                                  m_Plats [_currentArrive].transform.position.y + 5,
                                                  m_Player.transform.position.z);

        // The camera returns to the level-start height rather than the ball's, and following is
        // switched back on.
        GameManager.camera2D.SetPosition(m_PlayerCore.y + 8);
        GameManager.camera2D.Follow(true);

        PlatChange.GetInstance().StartGameInitData();
    }

    #endregion

    #region 创建平台

    /// <summary>
    /// 生成圆环的方法
    /// </summary>
    private void CreateStartPlat()
    {
        // The array is sized to the whole level, but only the first m_PreparePlatNum depths are
        // spawned now; CheckShowPlat adds the rest as the ball advances.
        m_Plats = new Plat[m_PlatNum];

        var isUnlimited = PlatChange.GetInstance().isUnlimited;

        //当前的等级，//用户的选择
        int currentLevel = isUnlimited ? 0 : m_CurrentLevel;
        // Unlimited mode builds its opening rings with level 0's scripted layout, though later
        // rings from CheckShowPlat use m_CurrentLevel.
        for (int loop = 0; loop < m_PreparePlatNum; loop++)
        {
            SpawnPlat(currentLevel, loop);
        }
    }

    /// <summary>
    /// 清空平台
    /// </summary>
    private void ClearPlat()
    {
        // There is nothing to clear on the first Init, called from Start before any platform
        // exists.
        if (m_Plats == null)
            return;

        for (int loop = 0; loop < m_Plats.Length; loop++)
        {
            if (m_Plats[loop] != null)
                m_Plats[loop].Remove();
        }

        m_Plats = null;
    }

    /// <summary>
    /// 检查生成平台
    /// </summary>
    private void CheckShowPlat()
    {
        // Example: with 6 prepared rings, reaching index 3 spawns depth 9. In level mode, depths
        // at or beyond m_PlatNum or already filled are skipped, while unlimited mode always
        // spawns.
        int index = m_CurrentArrive + m_PreparePlatNum;
        if (!PlatChange.GetInstance().isUnlimited)
        {
            if (index >= m_PlatNum)
            {
                return;
            }
            if (m_Plats[index] != null)
            {
                return;
            }
        }


        SpawnPlat(m_CurrentLevel, index);
    }

    /// <summary>
    /// 生成平台
    /// </summary>
    /// <param name="level"></param>
    /// <param name="deep"></param>
    private void SpawnPlat(int level, int deep, bool rebuild = false)
    {
        Plat plat = null;
        int loop;
        // A platform is created only into an empty slot inside the array or, in unlimited mode,
        // past its end.
        int maxDeep = m_Plats.Length - 1;

        if ((deep <= maxDeep && m_Plats[deep] == null) ||
             (deep > maxDeep && PlatChange.GetInstance().isUnlimited))
        {
            plat = CreatePlat(level, deep, false);
        }

        if (!PlatChange.GetInstance().isUnlimited)
        {
            m_Plats[deep] = plat;
        }
        else
        {
            var maxNum = PlatChange.GetInstance().deep;

            if (deep < maxNum)
            {
                m_Plats[deep] = plat;
            }
            else
            {
                // Past the PlatChange.deep count the array slides. With 10 slots, depth 10 moves
                // slots 1–9 to 0–8 and goes into slot 9, and the old slot 0 drops out of the
                // array.
                Plat[] _plats = m_Plats;
                m_Plats = new Plat[maxDeep + 1];
                for (loop = 0; loop < maxDeep; loop++)
                {
                    m_Plats[loop] = _plats[loop + 1];
                }
                m_Plats[maxDeep] = plat;
            }
        }
    }

    private Plat CreatePlat(int level, int deep, bool rebuild = false)
    {
        // OnInit runs on every platform taken from the pool.
        var _plat = BraraNex.PoolManager.Pool.Spawn("Plat").GetComponent<Plat>();

        _plat.OnInit();
        var platColor = Color.white;
        var isGrey = false;
        var isWhite = false;
        if (rebuild)
        {
            // Rebuilt platforms, used by Restart, get PlatData's base data and the ball's color.
            // They take the solid-color branch below unless the ball is grey.
            PlatData.InitPlatData(0, 0, _plat);
            platColor = m_Player.color;
            isGrey = false;
        }
        else
        {
            if (GameManager.value.activeJumpPlat)
            {
                // Levels 1–10 mark every m-th depth as a white jump platform. m is 2 at level 1, 3
                // at levels 2–3, 4 at levels 4–7 and 5 at levels 8–10, so level 5 marks depths 0,
                // 4, 8 and 12.
                if (level >= 1 && level <= 10)
                {
                    int m = 100;
                    if (level == 1)
                        m = 2;
                    else if (level >= 2 && level < 4)
                        m = 3;
                    else if (level >= 4 && level < 8)
                        m = 4;
                    else if (level >= 8 && level <= 10)
                        m = 5;

                    isWhite = (deep % m == 0);
                }
                else if (level > 10 && level < 30)
                {
                    // Levels 11–29 roll only 5 or more depths after the last white platform. At
                    // level 20, diff is 12 or RoundToInt(11.25) = 11, giving a 3 in 22 or a 3 in
                    // 21 chance.
                    if (deep - m_LastSpawn >= 5)
                    {
                        var diff = Random.Range(0, 10) < 3 ? level - 8 : Mathf.RoundToInt((level - 5) * 0.75f);
                        var complexLevel = Mathf.Clamp(10 + diff, 0, 100);

                        isWhite = Random.Range(0, complexLevel) < 3;
                        if (isWhite)
                            m_LastSpawn = deep;
                    }
                }
                else
                {
                    // Every other level, including 0 and 30 upward, rolls a flat 3 in 100 chance
                    // at least 10 depths after the last white platform; Init resets m_LastSpawn to
                    // 0.
                    if (deep - m_LastSpawn >= 10)
                    {
                        isWhite = Random.Range(0, 100) < 3;
                        if (isWhite)
                            m_LastSpawn = deep;
                    }
                }
            }

            // Level 0 follows a scripted layout by depth; in the default case, any isWhite set by
            // the roll above is not cleared.
            if (level == 0)
            {
                if (GameManager.value.activeJumpPlat)
                {
                    switch (deep)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 7:
                        case 15:
                            platColor = m_BornColor;
                            Difficult.GetPlat(_plat, 0, 0);
                            isGrey = false;
                            break;
                        case 3:
                        case 6:
                            // Grey acts as a marker here: the color block below applies
                            // SetAllPlatChangeColor instead of a solid color.
                            platColor = Color.grey;
                            Difficult.GetPlat(_plat, 0, 0);
                            isGrey = false;
                            break;
                        case 4:
                        case 5:
                            // Picks the last level color that differs from the born color; if all
                            // of them match, platColor keeps its white default.
                            for (int loop = m_LevelColors.Length - 1; loop >= 0; loop--)
                            {
                                if (m_LevelColors[loop] != m_BornColor)
                                {
                                    platColor = m_LevelColors[loop];
                                    break;
                                }
                            }

                            Difficult.GetPlat(_plat, 0, 0);
                            isGrey = false;
                            break;
                        case 8:
                            // Twelve pooled speed items are spread 30 degrees apart at this
                            // depth's height and tied to the platform through model.plat and its
                            // items list.
                            Vector3 bonusPosition = new Vector3(0, m_StartPlatY - (deep + 1) * m_PlatDistance, 0);
                            int angle = 0;
                            for (int loop = 0; loop < 12; loop++)
                            {
                                GameObject go = BraraNex.PoolManager.Pool.Spawn("SuperSpeed");
                                go.transform.SetParent(m_PlatLayer);
                                Model_SuperSpeedItem model = go.GetComponent<Model_SuperSpeedItem>();
                                model.Show(bonusPosition, false, angle);
                                angle += 30;
                                model.plat = _plat;
                                _plat.items.Add(model);
                            }
                            platColor = m_BornColor;
                            Difficult.GetPlat(_plat, 0, 0);
                            isGrey = false;
                            break;
                        case 14:
                        case 16:
                            if (GameManager.value.activeJumpPlat)
                            {
                                // Depths 14 and 16 are white jump platforms with PlatData 1, 2.
                                isWhite = true;
                                PlatData.InitPlatData(1, 2, _plat);
                                isGrey = false;
                            }
                            else
                            {
                                PlatData.InitPlatData(1, 2, _plat);
                                isGrey = true;
                            }
                            break;
                        default:
                            // Other depths get level-0 difficulty data and are colored by the
                            // isGrey branch below.
                            Difficult.GetPlat(_plat, 0, 0);
                            isGrey = true;
                            break;
                    }
                }
                else
                {
                    isWhite = false;
                    switch (deep)
                    {
                        case 0:
                        case 1:
                            platColor = m_BornColor;
                            Difficult.GetPlat(_plat, 0, 0);
                            isGrey = false;
                            break;
                        case 2:
                            platColor = Color.grey;
                            Difficult.GetPlat(_plat, 0, 0);
                            isGrey = false;
                            break;
                        case 3:
                            for (int loop = m_LevelColors.Length - 1; loop >= 0; loop--)
                            {
                                if (m_LevelColors[loop] != m_BornColor)
                                {
                                    platColor = m_LevelColors[loop];
                                    break;
                                }
                            }

                            Difficult.GetPlat(_plat, 0, 0);
                            isGrey = false;
                            break;
                        case 4:
                            Vector3 bonusPosition = new Vector3(0, m_StartPlatY - (deep + 1) * m_PlatDistance, 0);
                            int angle = 0;
                            for (int loop = 0; loop < 12; loop++)
                            {
                                GameObject go = BraraNex.PoolManager.Pool.Spawn("SuperSpeed");
                                go.transform.SetParent(m_PlatLayer);
                                Model_SuperSpeedItem model = go.GetComponent<Model_SuperSpeedItem>();
                                model.Show(bonusPosition, false, angle);
                                angle += 30;
                                model.plat = _plat;
                                _plat.items.Add(model);
                            }
                            platColor = m_BornColor;
                            Difficult.GetPlat(_plat, 0, 0);
                            isGrey = false;
                            break;
                        default:
                            Difficult.GetPlat(_plat, 0, 0);
                            isGrey = true;
                            break;
                    }
                }
            }
            else
            {
                // Other levels use Difficult's data for this level and depth, or PlatData 1, 2 for
                // white platforms, and are then colored white or through RandomColor.
                if (!isWhite)
                    Difficult.GetPlat(_plat, level, deep);
                else
                    PlatData.InitPlatData(1, 2, _plat);

                isGrey = true;
            }

            if (deep <= 0)
            {   //第一个平台，用于minibg的颜色和球碰撞时球的显示颜色是一致的
                isGrey = false;
                platColor = m_Player.color;

            }
        }
        // Appends the depth to the object's current name each time it is spawned.
        _plat.name = _plat.name + " - " + deep;
        _plat.transform.SetParent(m_PlatLayer);

        // Depth 0 and rebuilt platforms face angle 0. Others get a whole-degree yaw from 0 to 359,
        // since the int overload of Random.Range excludes its upper bound.
        if (deep == 0 || rebuild)
        {//第一个平台的时候角度置为0
            _plat.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        else
        {
            _plat.transform.localRotation = Quaternion.Euler(new Vector3(0, Random.Range(0, 360), 0));
        }

        _plat.index = deep;
        // Depth k lands m_PlatDistance * (k + 1) below m_StartPlatY, as in Init's example.
        _plat.transform.localPosition = new Vector3(0, m_StartPlatY - (deep + 1) * m_PlatDistance, 0);
        _plat.triggerColor = GameManager.value.triggerColor;

        // When isGrey is false, the platform gets a solid platColor, or SetAllPlatChangeColor if
        // that color is grey. When isGrey is true, it is white or colored by RandomColor from the
        // level's colors.
        if (!isGrey)
        {
            if (platColor != Color.grey)
            {
                _plat.platColor = platColor;
                // On level 0, depths 1 and 3 also get changeMiniColor index 2, set to the other
                // level color and the born color respectively.
                if (level == 0)
                {
                    if (deep == 3)
                    {
                        _plat.changeMiniColor(2, m_BornColor);
                    }
                    else if (deep == 1)
                    {
                        for (int loop = m_LevelColors.Length - 1; loop >= 0; loop--)
                        {
                            if (m_LevelColors[loop] != m_BornColor)
                            {
                                _plat.changeMiniColor(2, m_LevelColors[loop]);
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                _plat.SetAllPlatChangeColor();
                if (level == 0 && deep == 2)
                {
                    for (int loop = m_LevelColors.Length - 1; loop >= 0; loop--)
                    {
                        if (m_LevelColors[loop] != m_BornColor)
                        {
                            _plat.changeMiniColor(8, m_LevelColors[loop]);
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            if (isWhite)
            {
                _plat.platColor = Color.white;
            }
            else
            {
                _plat.RandomColor(m_CurrentLevel, m_LevelColors);
            }
            if (level != 0)
            {
                // Only non-zero levels may attach one of the three pooled speed items here.
                ActiveSuperSpeedItem(level, _plat, _plat.transform.localPosition);
            }
        }
        return _plat;
    }

    /// <summary>
    /// 加速道具的管理
    /// </summary>
    readonly int m_SuperSpeedItemsNum = 3; //道具的数量
    /// <summary>
    /// Three items are spawned once in Start, kept inactive and reused across levels. The level-0
    /// item rings are separate pool objects and are not in this array.
    /// </summary>
    Model_SuperSpeedItem[] m_SuperSpeedItems;
    void CreateSuperSpeedItem()
    {
        m_SuperSpeedItems = new Model_SuperSpeedItem[m_SuperSpeedItemsNum];
        for (int loop = 0; loop < m_SuperSpeedItemsNum; loop++)
        {
            GameObject go = BraraNex.PoolManager.Pool.Spawn("SuperSpeed");
            go.transform.SetParent(m_PlatLayer);
            go.SetActive(false);
            m_SuperSpeedItems[loop] = go.GetComponent<Model_SuperSpeedItem>();
        }
    }

    /// <summary>
    /// 隐藏所有的加速道具
    /// </summary>
    void HideAllSuperSpeedItems()
    {
        Debug.Log("重新开始游戏");
        for (int loop = 0; loop < m_SuperSpeedItemsNum; loop++)
        {
            m_SuperSpeedItems[loop].Hide();
        }
    }

    /// <summary>
    /// 激活未使用的道具，并插入到平台
    /// </summary>
    /// <param name="plat"></param>
    /// <param name="position"></param>
    private Model_SuperSpeedItem ActiveSuperSpeedItem(int level, Plat plat, Vector3 position)
    {
        // Below level 10 the factor is 10. From level 10 on, it grows by level - 10 (30% of the
        // time) or by RoundToInt((level - 10) * 0.75), capped at 50, so level 30 gives 30 or 25.
        int itemCreateFactor = 10;  //创建的随机因子
        if (level < 10)
        {
            itemCreateFactor = 10;
        }
        else
        {
            var randomValue = Random.Range(0, 10) < 3 ? level - 10 : Mathf.RoundToInt((level - 10) * 0.75f);
            itemCreateFactor = Mathf.Clamp(itemCreateFactor + randomValue, 0, 50);
        }


        // An item appears when the roll is 0–3: 4 in 10 below level 10, and 4 in 30 or 4 in 25 at
        // level 30.
        if (Random.Range(0, itemCreateFactor) > 3)
            return null;

        // The first hidden item is used; if all three are shown, none is added.
        for (int loop = 0; loop < m_SuperSpeedItemsNum; loop++)
        {
            if (m_SuperSpeedItems[loop].isShown == false)
            {
                plat.items.Add(m_SuperSpeedItems[loop]);
                m_SuperSpeedItems[loop].Show(position, true, 0f);
                m_SuperSpeedItems[loop].plat = plat;
                return m_SuperSpeedItems[loop];
            }
        }
        return null;
    }
    #endregion
}
