/*
 * Builds and caches part layouts for platforms, keyed as "Plat_<level>_<index>". Each layout is an
 * array of 13 PlatPartDetail entries, and one private builder method per key switches a subset of
 * them on. A single shared instance is created on the first GetInstance call, and its constructor
 * starts a MEC coroutine that pre-builds one layout per frame, guided by the counts in
 * GameManager.value.plats. GetRandomPlat, GetPlat and InitPlatData also build any missing layout
 * on demand. InitPlatData then copies each cached entry onto the matching PlatPart of a Plat, and
 * every caller of the same key receives the same array objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MEC;
using UnityEngine;

// 管理平台数据
public class PlatData {

    /// <summary>
    /// Created lazily by GetInstance; InitPlatData and the other static paths always go through
    /// this one instance.
    /// </summary>
    private static PlatData m_instance;
    /// <summary>
    /// Maps a layout key to its 13-entry array. The arrays are stored and returned by reference, so
    /// changing an entry changes it for every later user of that key.
    /// </summary>
    private Dictionary<string, PlatPartDetail[]> m_Dict = null;

    public PlatData()
    {
       // The dictionary is assigned before the coroutine starts, so lookups made while preloading
       // is still running find a valid cache.
       m_Dict = new Dictionary<string, PlatPartDetail[]>();
       Timing.RunCoroutine(LoadPlat());
    }

    /// <summary>
    /// Lazy singleton: the first call runs the constructor, which starts preloading; later calls
    /// return the same object.
    /// </summary>
    public static PlatData GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new PlatData();
        }
        return m_instance;
    }

    /// <summary>
    /// Walks every level and index from GameManager.value.plats, building one layout per frame. For
    /// example, with plats = {3, 2}, frames 1–3 build Plat_0_0..Plat_0_2. Frame 4 only moves to
    /// level 1. Frames 5–6 build Plat_1_0 and Plat_1_1, and frame 7 ends the walk. In total the
    /// walk takes the sum of the counts plus the number of levels.
    /// </summary>
    IEnumerator<float> LoadPlat() {
        int _level = 0;
        int _index = 0;
        int[] _plats = GameManager.value.plats;
        while (_level < _plats.Length) {
            // The wait comes before the check, so steps that only advance the level also cost a
            // frame.
            yield return Timing.WaitForOneFrame;
            // Once the index reaches this level's count, the index resets and the next level
            // starts, without building anything on this frame.
            if ( _index >= _plats[_level]) {
                _level++;
                _index = 0;
                continue;
            }
            // The key format must match the case labels in CreatePlat exactly, or no layout is
            // built.
            string key = "Plat_" + _level + "_" + _index;
            CreatePlat (key);
            _index++;
        }
    }

    /// <summary>
    /// Builds and caches the layout for one key, unless that key is already cached.
    /// </summary>
    void CreatePlat(string key) {
        // Recreates the cache if it was cleared, so the Add calls below have a target.
        if (m_Dict == null) {
            m_Dict = new Dictionary<string, PlatPartDetail[]> ();
        }
        // The early return makes repeated calls harmless. Preloading and on-demand lookups can ask
        // for the same key, and Dictionary.Add would throw on a second insert.
        if (m_Dict.ContainsKey (key)) {
            return;
        }
        // A fresh array for every key, so layouts never share entries. The default constructor
        // leaves each entry hidden, so any index a builder does not call Show on stays hidden.
        PlatPartDetail[] parts = new PlatPartDetail[13];
        for (int i = 0; i < parts.Length; i++) {
            parts[i] = new PlatPartDetail ();
        }
        // Each case hands the array to its builder and caches the result. A key with no case adds
        // nothing, so the indexer lookup that follows in GetPlat, GetRandomPlat or InitPlatData
        // throws KeyNotFoundException.
        switch (key) {
        case "Plat_0_0":
            m_Dict.Add(key, Plat_0_0 (parts));
            break;
        case "Plat_0_1":
            m_Dict.Add(key, Plat_0_1 (parts));
            break;
        case "Plat_0_2":
            m_Dict.Add(key, Plat_0_2 (parts));
            break;
        case "Plat_1_0":
            m_Dict.Add(key, Plat_1_0 (parts));
            break;
        case "Plat_1_1":
            m_Dict.Add(key, Plat_1_1 (parts));
            break;
        case "Plat_1_2":
            m_Dict.Add(key, Plat_1_2 (parts));
            break;
        case "Plat_1_3":
            m_Dict.Add(key, Plat_1_3 (parts));
            break;
        case "Plat_1_4":
            m_Dict.Add(key, Plat_1_4 (parts));
            break;
        case "Plat_1_5":
            m_Dict.Add(key, Plat_1_5 (parts));
            break;
        case "Plat_1_6":
            m_Dict.Add(key, Plat_1_6 (parts));
            break;
        case "Plat_2_0":
            m_Dict.Add(key, Plat_2_0 (parts));
            break;
        case "Plat_2_1":
            m_Dict.Add(key, Plat_2_1 (parts));
            break;
        case "Plat_2_2":
            m_Dict.Add(key, Plat_2_2 (parts));
            break;
        case "Plat_2_3":
            m_Dict.Add(key, Plat_2_3 (parts));
            break;
        case "Plat_2_4":
            m_Dict.Add(key, Plat_2_4 (parts));
            break;
        case "Plat_2_5":
            m_Dict.Add(key, Plat_2_5 (parts));
            break;
        case "Plat_2_6":
            m_Dict.Add(key, Plat_2_6 (parts));
            break;
         case "Plat_3_0":
            m_Dict.Add(key, Plat_3_0 (parts));
            break;
        case "Plat_3_1":
            m_Dict.Add(key, Plat_3_1 (parts));
            break;
        case "Plat_3_2":
            m_Dict.Add(key, Plat_3_2 (parts));
            break;
        case "Plat_3_3":
            m_Dict.Add(key, Plat_3_3 (parts));
            break;
        case "Plat_3_4":
            m_Dict.Add(key, Plat_3_4 (parts));
            break;
        case "Plat_3_5":
            m_Dict.Add(key, Plat_3_5 (parts));
            break;
        case "Plat_3_6":
            m_Dict.Add(key, Plat_3_6 (parts));
            break;
        case "Plat_4_0":
            m_Dict.Add(key, Plat_4_0 (parts));
            break;
        case "Plat_4_1":
            m_Dict.Add(key, Plat_4_1 (parts));
            break;
        case "Plat_4_2":
            m_Dict.Add(key, Plat_4_2 (parts));
            break;
        case "Plat_4_3":
            m_Dict.Add(key, Plat_4_3 (parts));
            break;
        case "Plat_4_4":
            m_Dict.Add(key, Plat_4_4 (parts));
            break;
        case "Plat_5_0":
            m_Dict.Add(key, Plat_5_0 (parts));
            break;

        }
    }

    /// <summary>
    /// Picks a random index below this level's count, builds that layout if needed and returns the
    /// cached array. The int overload of Random.Range excludes its upper bound, so a count of 7
    /// yields indices 0 to 6. A level outside the plats array throws.
    /// </summary>
    public PlatPartDetail[] GetRandomPlat(int level) {
        int _plat = GameManager.value.plats [level];
        string key = "Plat_" + level + "_" + UnityEngine.Random.Range (0, _plat);
        if (!m_Dict.ContainsKey (key)) {
            CreatePlat (key);
        }
        return m_Dict [key];
    }

    /// <summary>
    /// Same as GetRandomPlat but with a chosen index. Only keys that have a case in CreatePlat
    /// resolve; any other key throws at the lookup.
    /// </summary>
    public PlatPartDetail[] GetPlat(int level, int index) {

        string key = "Plat_" + level + "_" + index;
        if (!m_Dict.ContainsKey (key)) {
            CreatePlat (key);
        }
        return m_Dict [key];
    }

    /// <summary>
    /// Applies a layout to an existing Plat and returns that same Plat. A negative index means a
    /// random layout for the level, and any other index picks that layout directly. Both paths go
    /// through the shared instance and fill its cache on demand.
    /// </summary>
    public static Plat InitPlatData(int level, int index, Plat plat) {


        string key = string.Empty;
        PlatPartDetail[] parts = null;
        if (index < 0) {
            int _plat = GameManager.value.plats [level];
             // The upper bound is exclusive, so the random pick stays within the count configured
             // for this level.
             key = "Plat_" + level + "_" + UnityEngine.Random.Range (0, _plat);
            if (!GetInstance().m_Dict.ContainsKey (key)) {
                GetInstance().CreatePlat (key);
            }
            parts = GetInstance().m_Dict [key];
        } else {
             key = "Plat_" + level + "_" + index;
            if (!GetInstance().m_Dict.ContainsKey (key)) {
                GetInstance().CreatePlat (key);
            }
            parts = GetInstance().m_Dict [key];
        }


        // The loop runs over all 13 entries, so plat.parts must hold at least 13 PlatPart objects,
        // matched to the entries by position.
        if (parts != null) {
            for (int i = 0; i < parts.Length; i++) {
                // Each entry shows or hides its part by position and, when shown, copies its
                // values onto the part.
                parts [i].Create (plat.parts [i]);
            }
            // The plat takes the chosen key as its name, which records which layout a random pick
            // used.
            plat.name = key;
        }

        return plat;
    }

    #region 第一节
    /// <summary>
    /// Each builder turns on a set of indices with one value each and returns the same array it was
    /// given. Only the first Show argument is passed, so scale stays 1 and the rotation range stays
    /// (0, 0). Level 0 layouts show entries 2, 3, 6, 7 and 8.
    /// </summary>
    private PlatPartDetail[] Plat_0_0(PlatPartDetail[] parts) {
        parts [2].Show (30);
        parts [3].Show (0);
        parts [6].Show (-90);
        parts [7].Show (0);
        parts [8].Show (180);
        return parts;
    }

    private PlatPartDetail[] Plat_0_1(PlatPartDetail[] parts) {
        parts [2].Show (90);
        parts [3].Show (0);
        parts [6].Show (-240);
        parts [7].Show (0);
        parts [8].Show (240);
        return parts;
    }

    private PlatPartDetail[] Plat_0_2(PlatPartDetail[] parts) {
        parts [2].Show (30);
        parts [3].Show (-120);
        parts [6].Show (-90);
        parts [7].Show (30);
        parts [8].Show (180);
        return parts;
    }
    #endregion

    #region 第二节
    /// <summary>
    /// Plat_1_0 to Plat_1_3 show entries 0, 1, 4, 5, 6 and 8, and differ only in their values.
    /// </summary>
    private PlatPartDetail[] Plat_1_0(PlatPartDetail[] parts) {
        parts [0].Show (0);
        parts [1].Show (-150);
        parts [4].Show (-180);
        parts [5].Show (-120);
        parts [6].Show (-240);
        parts [8].Show (0);

        return parts;
    }

    private PlatPartDetail[] Plat_1_1(PlatPartDetail[] parts) {
        parts [0].Show (0);
        parts [1].Show (-210);
        parts [4].Show (-180);
        parts [5].Show (-90);
        parts [6].Show (-240);
        parts [8].Show (0);
        return parts;
    }

    private PlatPartDetail[] Plat_1_2(PlatPartDetail[] parts) {
        parts [0].Show (60);
        parts [1].Show (-210);
        parts [4].Show (-180);
        parts [5].Show (-90);
        parts [6].Show (-270);
        parts [8].Show (0);
        return parts;
    }

    private PlatPartDetail[] Plat_1_3(PlatPartDetail[] parts) {
        parts [0].Show (120);
        parts [1].Show (-210);
        parts [4].Show (-210);
        parts [5].Show (-90);
        parts [6].Show (-270);
        parts [8].Show (0);
        return parts;
    }

    /// <summary>
    /// Plat_1_4 to Plat_1_6 swap entry 0 for entry 9, keeping 1, 4, 5, 6 and 8.
    /// </summary>
    private PlatPartDetail[] Plat_1_4(PlatPartDetail[] parts) {
        parts [1].Show (-150);
        parts [4].Show (-180);
        parts [5].Show (-120);
        parts [6].Show (-240);
        parts[8].Show(0);
        parts [9].Show (75);
        return parts;
    }

    private PlatPartDetail[] Plat_1_5(PlatPartDetail[] parts) {
        parts [1].Show (-210);
        parts [4].Show (-180);
        parts [5].Show (-90);
        parts [6].Show (-240);
        parts[8].Show(0);
        parts [9].Show (75);
        return parts;
    }

    private PlatPartDetail[] Plat_1_6(PlatPartDetail[] parts) {
        parts [1].Show (-210);
        parts [4].Show (-180);
        parts [5].Show (-90);
        parts [6].Show (-270);
        parts[8].Show(0);
        parts [9].Show (135);
        return parts;
    }
    #endregion

    #region 第三节
    /// <summary>
    /// Plat_2_0 to Plat_2_2 show entries 4, 5, 6, 8, 9 and 10.
    /// </summary>
    private PlatPartDetail[] Plat_2_0(PlatPartDetail[] parts) {

        parts [4].Show (-180);
        parts [5].Show (-120);
        parts [6].Show (-240);
        parts[8].Show(0);
        parts [9].Show (75);
        parts [10].Show (-75);
        return parts;
    }

    private PlatPartDetail[] Plat_2_1(PlatPartDetail[] parts) {

        parts [4].Show (-180);
        parts [5].Show (-90);
        parts [6].Show (-270);
        parts[8].Show(0);
        parts [9].Show (135);
        parts [10].Show (-135);
        return parts;
    }

    private PlatPartDetail[] Plat_2_2(PlatPartDetail[] parts) {

        parts [4].Show (-150);
        parts [5].Show (-90);
        parts [6].Show (-210);
        parts[8].Show(0);
        parts [9].Show (75);
        parts [10].Show (-255);
        return parts;
    }

    /// <summary>
    /// Unlike the layouts just above, this one shows entries 0 to 5 plus 8, and leaves 6, 9 and 10
    /// hidden.
    /// </summary>
    private PlatPartDetail[] Plat_2_3(PlatPartDetail[] parts) {
        parts [0].Show (0);
        parts [1].Show (-150);
        parts [2].Show (90);
        parts [3].Show (-180);
        parts [4].Show (-240);
        parts [5].Show (-150);
        parts[8].Show(0);

        return parts;
    }

    private PlatPartDetail[] Plat_2_4(PlatPartDetail[] parts) {
        parts [0].Show (0);
        parts [1].Show (-150);
        parts [2].Show (90);
        parts [4].Show (-240);
        parts [5].Show (-150);
        parts[8].Show(0);
        parts [9].Show (-105);
        return parts;
    }

    private PlatPartDetail[] Plat_2_5(PlatPartDetail[] parts) {
        parts [0].Show (60);
        parts [1].Show (-150);
        parts [2].Show (90);
        parts [4].Show (-270);
        parts [5].Show (-150);
        parts[8].Show(0);
        parts [9].Show (-105);
        return parts;
    }

    /// <summary>
    /// Drops entry 0 from Plat_2_5 and adds entry 10.
    /// </summary>
    private PlatPartDetail[] Plat_2_6(PlatPartDetail[] parts) {
        parts [1].Show (-150);
        parts [2].Show (90);
        parts [4].Show (-270);
        parts [5].Show (-150);
        parts[8].Show(0);
        parts [9].Show (-105);
        parts [10].Show (-225);
        return parts;
    }
    #endregion

    #region 第四节
    /// <summary>
    /// Level 3 layouts never show entry 8. Plat_3_0 to Plat_3_2 use 6 alongside 9 and 10, and 3_1
    /// and 3_2 add 11.
    /// </summary>
    private PlatPartDetail[] Plat_3_0(PlatPartDetail[] parts) {
        parts [0].Show (-60);
        parts [1].Show (-150);
        parts [2].Show (90);
        parts [3].Show (-30);
        parts [4].Show (-270);
        parts [5].Show (-150);
        parts [6].Show (-30);
        parts [9].Show (-105);
        parts [10].Show (-225);
        return parts;
    }

    private PlatPartDetail[] Plat_3_1(PlatPartDetail[] parts) {
        parts [1].Show (-210);
        parts [2].Show (90);
        parts [3].Show (-30);
        parts [4].Show (-270);
        parts [5].Show (-90);
        parts [6].Show (-30);
        parts [9].Show (-165);
        parts [10].Show (-225);
        parts [11].Show (15);
        return parts;
    }

    private PlatPartDetail[] Plat_3_2(PlatPartDetail[] parts) {
        parts [1].Show (-150);
        parts [2].Show (90);
        parts [3].Show (-30);
        parts [4].Show (-270);
        parts [5].Show (-150);
        parts [6].Show (-30);
        parts [9].Show (-105);
        parts [10].Show (-225);
        parts [11].Show (15);
        return parts;
    }

    /// <summary>
    /// Plat_3_3 to Plat_3_6 share the indices 1, 4, 5, 7, 9, 10 and 11.
    /// </summary>
    private PlatPartDetail[] Plat_3_3(PlatPartDetail[] parts) {
        parts [1].Show (-270);
        parts [4].Show (-240);
        parts [5].Show (-120);
        parts [7].Show (0);
        parts [9].Show (-75);
        parts [10].Show (-285);
        parts [11].Show (-165);
        return parts;
    }

    private PlatPartDetail[] Plat_3_4(PlatPartDetail[] parts) {
        parts [1].Show (-150);
        parts [4].Show (-120);
        parts [5].Show (-180);
        parts [7].Show (0);
        parts [9].Show (-255);
        parts [10].Show (-285);
        parts [11].Show (-225);
        return parts;
    }

    private PlatPartDetail[] Plat_3_5(PlatPartDetail[] parts) {
        parts [1].Show (-210);
        parts [4].Show (-90);
        parts [5].Show (-180);
        parts [7].Show (0);
        parts [9].Show (-255);
        parts [10].Show (-285);
        parts [11].Show (-225);
        return parts;
    }

    private PlatPartDetail[] Plat_3_6(PlatPartDetail[] parts) {
        parts [1].Show (-300);
        parts [4].Show (-90);
        parts [5].Show (-150);
        parts [7].Show (0);
        parts [9].Show (-255);
        parts [10].Show (-285);
        parts [11].Show (-195);
        return parts;
    }
    #endregion

    #region 第五节
    /// <summary>
    /// Level 4 layouts all show the same nine entries (0, 1, 4, 5, 6, 9, 10, 11, 12) and vary only
    /// the values.
    /// </summary>
    private PlatPartDetail[] Plat_4_0(PlatPartDetail[] parts) {
        parts [0].Show (30);
        parts [1].Show (180);
        parts [4].Show (0);
        parts [5].Show (-60);
        parts [6].Show (60);
        parts [9].Show (-135);
        parts [10].Show (195);
        parts [11].Show (165);
        parts [12].Show (135);
        return parts;
    }

    private PlatPartDetail[] Plat_4_1(PlatPartDetail[] parts) {
        parts [0].Show (60);
        parts [1].Show (180);
        parts [4].Show (0);
        parts [5].Show (-60);
        parts [6].Show (90);
        parts [9].Show (-135);
        parts [10].Show (195);
        parts [11].Show (165);
        parts [12].Show (45);
        return parts;
    }

    private PlatPartDetail[] Plat_4_2(PlatPartDetail[] parts) {
        parts [0].Show (60);
        parts [1].Show (150);
        parts [4].Show (0);
        parts [5].Show (-90);
        parts [6].Show (90);
        parts [9].Show (-45);
        parts [10].Show (195);
        parts [11].Show (165);
        parts [12].Show (45);
        return parts;
    }

    private PlatPartDetail[] Plat_4_3(PlatPartDetail[] parts) {
        parts [0].Show (60);
        parts [1].Show (120);
        parts [4].Show (0);
        parts [5].Show (-90);
        parts [6].Show (90);
        parts [9].Show (-45);
        parts [10].Show (225);
        parts [11].Show (165);
        parts [12].Show (45);
        return parts;
    }

    private PlatPartDetail[] Plat_4_4(PlatPartDetail[] parts) {
        parts [0].Show (30);
        parts [1].Show (0);
        parts [4].Show (-30);
        parts [5].Show (-90);
        parts [6].Show (30);
        parts [9].Show (-135);
        parts [10].Show (195);
        parts [11].Show (165);
        parts [12].Show (135);
        return parts;
    }
    #endregion


    #region 第六节
    /// <summary>
    /// The only level 5 layout shows ten entries, including 2 and 3, and leaves 6, 7 and 8 hidden.
    /// </summary>
    private PlatPartDetail[] Plat_5_0(PlatPartDetail[] parts) {
        parts [0].Show (150);
        parts [1].Show (-180);
        parts [2].Show (60);
        parts [3].Show (90);
        parts [4].Show (60);
        parts [5].Show (-30);
        parts [9].Show (195);
        parts [10].Show (15);
        parts [11].Show (105);
        parts [12].Show (285);
        return parts;
    }
    #endregion

    #region 通用参数
    /// <summary>
    /// PlatPart 详细参数
    /// </summary>
   public class PlatPartDetail
    {
        /// <summary>
        /// 是否显示
        /// </summary>
        public bool isShow;
        /// <summary>
        /// 小方块的旋转范围
        /// </summary>
        public Vector2 rotation;
        /// <summary>
        /// 核心的旋转
        /// </summary>
        public float coreRotation;
        /// <summary>
        /// 核心的缩放
        /// </summary>
        public float coreScale;

        /// <summary>
        /// A new entry starts hidden, with a zero range, zero core value and scale 1. A builder
        /// must call Show for the part to be activated.
        /// </summary>
        public PlatPartDetail()
        {
            isShow = false;
            rotation = Vector2.zero;
            coreRotation = 0;
            coreScale = 1;
        }

        /// <summary>
        /// Marks the entry visible and stores its values. The range is kept as (min, max) in a
        /// Vector2. Every argument is optional, so Show() alone shows the part with scale 1 and
        /// everything else at zero.
        /// </summary>
        public void Show(float coreRotation = 0f, float coreScale = 1f,  float minRotateValue = 0f, float maxRotateValue = 0f)
        {
            this.isShow = true;
            this.rotation = new Vector2(minRotateValue, maxRotateValue);
            this.coreRotation = coreRotation;
            this.coreScale = coreScale;
        }

        /// <summary>
        /// Pushes this entry onto a scene part. The part's GameObject is always set active or
        /// inactive. The other fields are written, and Init is called, only when the entry is
        /// shown, so a hidden part keeps whatever values it had.
        /// </summary>
        public void Create(PlatPart part) {
            part.gameObject.SetActive (isShow);
            if (isShow) {
                part.rotation = rotation;
                // The single core value becomes the Y component of a Vector3, with X and Z set to
                // zero.
                part.coreRotation = new Vector3 (0, coreRotation, 0);
                // The scale is uniform on all three axes, so the default of 1 gives Vector3.one.
                part.coreScale = Vector3.one * coreScale;
                // Init runs last, after all the fields it may read have been set.
                part.Init ();
            }

        }
    }
    #endregion


}
