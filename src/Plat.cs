/*
 * Runs one platform made of PlatPart pieces: it colours the parts, handles the white-platform hit
 * effect, and drops and recycles the platform. A pooled platform is reset with OnInit and coloured
 * through RandomColor, platColor or triggerColor. ActiveDrop later drops every part, disables the
 * trigger collider and reports the platform's index to the main logic, and after m_RecycleTime
 * seconds it returns the object to the pool. Parts with changeColor set show cyan.
 * m_HasChangeWhiteColor limits the white-hit effect until the platform is reset, dropped or
 * recoloured white.
 */
using DG.Tweening;
using MEC;
using BraraNex;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Plat : MonoBehaviour
{
    [SerializeField] PlatPart[] m_Parts;
    /// <summary>
    /// Seconds between a drop and the return to the pool.
    /// </summary>
    float m_RecycleTime = 2;
    [SerializeField] int m_Level;

    bool m_HasChangeWhiteColor = false;
    bool m_IsFall;
    int m_Index;
    Collider m_TriggerCollider;
    public List<Model_SuperSpeedItem> items = new List<Model_SuperSpeedItem>();

    /// <summary>
    /// Shared by all platforms and incremented on each drop, so each drop's MEC coroutine tag
    /// differs from earlier ones.
    /// </summary>
    static int m_Count = 0;
    string m_RemoveTimingTag = "HideParts";

    public int index
    {
        set
        {
            m_Index = value;
        }
    }

    public bool isFall
    {
        get
        {
            return m_IsFall;
        }
    }

    public PlatPart[] parts
    {
        get
        {
            return m_Parts;
        }
    }

    public void changeMiniColor(int index , Color color)
    {
        m_Parts[index].platColor = color;
        m_Parts[index].changeColor = false;
    }

    public Color platColor
    {
        set
        {
            // Assigning white re-arms the white-hit effect in ChangeWhitePlat.
            if(value == Color.white && m_HasChangeWhiteColor == true)
            {
                m_HasChangeWhiteColor = false;
            }

            for (int i = 0; i < m_Parts.Length; i++)
            {
                // Only active, non-trigger parts are recoloured here; trigger parts go through
                // triggerColor.
                if (m_Parts[i].gameObject.activeSelf && !m_Parts[i].isTrigger)
                {
                    m_Parts[i].changeColor = false;
                    m_Parts[i].platColor = value;
                }
            }
        }
    }

    public Color triggerColor
    {
        set
        {
            for (int i = 0; i < m_Parts.Length; i++)
            {
                if (m_Parts[i].gameObject.activeSelf && m_Parts[i].isTrigger)
                {
                    m_Parts[i].platColor = value;
                }
            }
        }
    }

    public void SetAllPlatChangeColor()
    {
        // Turns every part cyan with changeColor set, including inactive and trigger parts.
        for (int i = m_Parts.Length - 1; i >= 0; i--)
        {
            m_Parts[i].platColor = Color.cyan;
            m_Parts[i].changeColor = true;
        }
    }

    // 适用于白色平台小球碰撞后色块变化
    public void ChangeWhitePlat(Color color, Transform hit)
    {
        if (m_HasChangeWhiteColor == true)
        {
            return;
        }
        // Each recognised hit part maps to a neighbour that turns cyan (big) and a part that takes
        // the ball colour (small); for example, hitting part 6 turns part 4 cyan and part 5 the
        // given colour. A hit on any other part leaves big at -1 and changes nothing. The mapping
        // needs at least nine parts.
        int big = -1;
        int small = -1;
        if (m_Parts[0].transform == hit)
        {
            small = 8;
            big = 1;
        }
        else if (m_Parts[1].transform == hit)
        {
            small = 8;
            big = 0;
        }
        else if (m_Parts[4].transform == hit)
        {
            small = 8;
            big = 5;
        }
        else if (m_Parts[5].transform == hit)
        {
            small = 8;
            big = 4;
        }
        else if (m_Parts[6].transform == hit)
        {
            small = 5;
            big = 4;
        }
        else if (m_Parts[8].transform == hit)
        {
            small = 0;
            big = 1;
        }

        if (big < 0)
        {
            return;
        }
        m_Parts[big].platColor = Color.cyan;
        m_Parts[big].changeColor = true;

        m_Parts[small].platColor = color;
        m_HasChangeWhiteColor = true;
    }

    public void RandomColor(int level, Color[] colors)
    {
        var colorList = new List<Color>();
        int i, colorIndex;
        int partCnt = m_Parts.Length,
            colorCnt, levelColorCnt = colors.Length;
        // 随机数组
        if (Random.Range(0.0f, 10.0f) < 3.5f)
        {
            // This branch runs about 35% of the time: one part becomes cyan with changeColor set,
            // and the others take random colours other than the ball's.
            int changeIndex;
            var ballColor = Ball.Instance.color;
            for (i = 0; i < levelColorCnt; i++)
            {
                if (ballColor != colors[i])
                {
                    colorList.Add(colors[i]);
                }
            }
            // If every colour matches the ball, colorList is empty and Random.Range(0, 0) indexing
            // would fail.
            colorCnt = colorList.Count;
            // Redraws until it lands on an active non-trigger part, so at least one such part must
            // exist.
            changeIndex = Random.Range(0, partCnt);
            while (!m_Parts[changeIndex].gameObject.activeSelf || m_Parts[changeIndex].isTrigger)
            {
                changeIndex = Random.Range(0, partCnt);
            }
            for (i = 0; i < partCnt; i++)
            {
                if (i != changeIndex && m_Parts[i].gameObject.activeSelf && !m_Parts[i].isTrigger)
                {
                    m_Parts[i].changeColor = false;
                    colorIndex = Random.Range(0, colorCnt);
                    m_Parts[i].platColor = colorList[colorIndex];
                }
                else if (i == changeIndex)
                {
                    m_Parts[i].platColor = Color.cyan;
                    m_Parts[i].changeColor = true;
                }
            }

        }
        else
        {
            // Colours are dealt from a shrinking copy, so no two parts share a colour until all
            // colours are used; with 3 colours and 5 eligible parts, the first three parts get
            // distinct colours and the last two pick freely from all three.
            for (i = 0; i < levelColorCnt; i++)
            {
                colorList.Add(colors[i]);
            }
            for (i = 0; i < partCnt; i++)
            {
                if (m_Parts[i].gameObject.activeSelf && !m_Parts[i].isTrigger)
                {
                    m_Parts[i].changeColor = false;
                    colorCnt = colorList.Count;
                    if (colorCnt > 0)
                    {
                        colorIndex = Random.Range(0, colorCnt);
                        m_Parts[i].platColor = colorList[colorIndex];
                        colorList.RemoveAt(colorIndex);
                    }
                    else
                    {
                        colorIndex = Random.Range(0, levelColorCnt);
                        m_Parts[i].platColor = colors[colorIndex];
                    }
                }
            }
        }
    }

    void Awake()
    {
        if (m_TriggerCollider == null)
            m_TriggerCollider = GetComponent<Collider>();
    }

    void Start()
    {
     
    }

    public void OnInit()
    {
        // Resets a pooled platform for reuse: items gets a fresh list, the flags clear, any
        // pending recycle coroutine under the current tag is killed, and the parts return to the
        // local origin.
        if(items != null)
        {
            items.Clear();
        }
        items = new List<Model_SuperSpeedItem>();
        m_IsFall = false;
        m_HasChangeWhiteColor = false;
        Timing.KillCoroutines(m_RemoveTimingTag);
        m_TriggerCollider.enabled = true;
        for (int i = 0; i < m_Parts.Length; i++)
        {
            m_Parts[i].transform.localPosition = Vector3.zero;
        }
        name = string.Empty;
        transform.position = Vector3.zero;
    }

    // 添加下降效果
    public void ActiveDrop()
    {
        m_IsFall = true;
        m_HasChangeWhiteColor = false;// 白色平台掉下去, 白色效果恢复
        // Reparenting to the grandparent detaches the platform from its current parent before it
        // falls.
        transform.SetParent(transform.parent.parent);
        // 隐藏所有的特效
        if(items != null)
        {
            // Hides every pickup on the platform, then drops the list; OnInit creates a new one.
            for (int i = items.Count - 1; i >= 0; i--)
            {
                items[i].Hide();
            }
            items.Clear();
            items = null;
        }
        GameManager.mainLogic.arrivePlat = m_Index;
        // Disabling the trigger collider stops further trigger events from the falling platform.
        m_TriggerCollider.enabled = false;
        for (int i = 0; i < m_Parts.Length; i++)
        {
            m_Parts[i].ActiveDrop();
        }
        // The tag accumulates the counter: a first drop with m_Count at 3 gives HideParts3, and a
        // later drop at 7 gives HideParts37. OnInit kills coroutines by the latest tag.
        m_RemoveTimingTag += m_Count;
        Timing.RunCoroutine(Recycle(), m_RemoveTimingTag);
        m_Count++;
    }

    IEnumerator<float> Recycle()
    {
        yield return Timing.WaitForSeconds(m_RecycleTime);
        Remove();
    }

    public void Remove()
    {
        // Returns the object to the BraraNex pool.
        BraraNex.PoolManager.Pool.Remove(transform.gameObject);
    }
}
