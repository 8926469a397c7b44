/*
 * Holds tuned gameplay values and colour sets, and derives per-level data from them: a palette
 * entry by level, a random set of distinct colours whose count depends on the level, and a time
 * scale that grows with the player's saved level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ValueManager : MonoBehaviour
{
    [SerializeField] bool m_ActiveJumpPlat;
    [SerializeField] Color m_TriggerColor;
    [SerializeField] Material m_MatChangeColor;     // 邻近变色
    [SerializeField] Material m_MatColor;  // 颜色的材质
    [SerializeField] Material m_MatBadTrigger;
    [SerializeField] Material m_MatCommon;
    [SerializeField] Color[] m_RandomColors;
    [SerializeField] PlatColor[] m_Colors;
    [SerializeField] int[] m_Plats;
    [SerializeField] bool m_SuperSpeedCanRotate = false;
    [SerializeField] float m_BallFallMaxSpeed = 20;
    [SerializeField] float m_TimeScale = 1.5f;
    [SerializeField] float m_RotateSpeed = 1.65f;

    public PlatColor GetLevelColors(int level)
    {
        // Wraps level by the palette count, which acts as a modulo for non-negative levels: with 4
        // entries, level 9 gives i = 2 and id = 1.
        int i = Mathf.FloorToInt((level * 1.0f) / m_Colors.Length);
        int id = level - m_Colors.Length * i;
       
        return m_Colors[id];
    }

    public int[] plats
    {
        get
        {
            return m_Plats;
        }
    }

    public Color triggerColor
    {
        get
        {
            return m_TriggerColor;
        }
    }

    public Color[] CurrentLevelColors(int level)
    {
        int left = level % 5;
        // Levels 0 to 2 and 6 to 7 use 2 colours, and levels 3 to 5 and 8 to 10 use 3. Above 10
        // the count is level % 5 + 2, clamped to 2..4, so level 12 gives 4 and level 15 gives 2.
        int cnt = left + 2;
        if (level <= 2)
            cnt = 2;
        else if (level <= 5)
            cnt = 3;
        else if (level <= 7)
            cnt = 2;
        else if (level <= 10)
            cnt = 3;
        if(level == 0)
        {
            cnt = 2;
        }
        cnt = Mathf.Clamp(cnt, 2, 4);
        Color[] colors = new Color[cnt];
        // 随机取cnt个颜色
        Dictionary<int, bool> rand = new Dictionary<int, bool>();
        // Draws indices until cnt distinct ones are found and repeats a slot on duplicates, so
        // m_RandomColors needs at least cnt entries.
        for (int i = 0; i < cnt; i++)
        {
            int random = UnityEngine.Random.Range(0, m_RandomColors.Length);
            if (!rand.ContainsKey(random))
            {
                rand.Add(random, true);
                colors[i] = m_RandomColors[random];
                continue;
            }
            i--;
        }
        return colors;
    }

    public bool superSpeedCanRotate
    {
        get
        {
            return m_SuperSpeedCanRotate;
        }
    }

    public float ballFallMaxSpeed
    {
        get
        {
            return m_BallFallMaxSpeed;
        }
    }

    public float timeScale
    {
        get
        {
            // Rises by 0.05 per saved level beyond 10 and is clamped to 1.5..3; with the default
            // of 1.5, level 20 gives 2.0 and level 40 or more gives 3.
            float val = m_TimeScale + (GameManager.userData.level - 10) * 0.05f;
            val = Mathf.Clamp(val, 1.5f, 3);
            return val;
        }
    }

    public float rotateSpeed
    {
        get
        {
            return m_RotateSpeed;
        }
    }

    public Material matColor
    {
        get
        {
            return m_MatColor;
        }
    }

    public Material matChangeColor
    {
        get
        {
            return m_MatChangeColor;
        }
    }

    public bool activeJumpPlat
    {
        get
        {
            return m_ActiveJumpPlat;
        }
    }

    [System.Serializable]
    public class PlatColor
    {
        public int index;
        public Color plat;
        public Color ball;
        public Color trigger;
        public Color cylinder;
        public Color background;
        public Color backgroundTo;
    }
}
