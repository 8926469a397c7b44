/*
 * Loads and saves player progress: level and best score in plain PlayerPrefs, and gold, mute,
 * no-ads and the new-day flag through ObscuredPrefs. Awake reads every value once. Setters write
 * and save at once, and only when the value changes; level and score accept only increases.
 * IsNewDay compares today's date with the stored last-play date and then records today.
 */
using UnityEngine;
using System;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class UserDataManager : MonoBehaviour
{
    int m_Level;
    int m_Score;
    ObscuredInt m_Gold;
    ObscuredBool m_isMute;
    ObscuredBool m_NoAds;
    ObscuredBool m_NewDay;
    readonly string m_ID_Level = "save - level";
    readonly string m_ID_Score = "save - score";
    readonly string m_ID_Gold = "save - gold";
    readonly string m_ID_Music = "save - music";
    readonly string m_ID_NoAds = "save - noAds";
    readonly string m_ID_LastPlayDay = "save - lastDay";
    readonly string m_ID_IsNewDay = "save - newDay";
    
    public int level
    {
        get
        {
            return m_Level;
        }

        set
        {
            // Lower or equal values are ignored, so level only grows; setting 3 when 5 is stored
            // keeps 5.
            if (m_Level >= value)
            {
                return;
            }
            
            m_Level = value;
            PlayerPrefs.SetInt(m_ID_Level, m_Level);
            PlayerPrefs.Save();
        }
    }

    public int score
    {
        get
        {
            return m_Score;
        }

        set
        {
            if (m_Score >= value)
            {
                return;
            }
            m_Score = value;
            // A new high score also flags the fail screen to show it as a best.
            GameManager.ui.m_fail.IsBest = true;
            PlayerPrefs.SetInt(m_ID_Score, m_Score);
            PlayerPrefs.Save();
        }
    }

    public int gold
    {
        get
        {
            return m_Gold;
        }

        set
        {
            // Gold can go up or down; only an unchanged value skips the write.
            if (m_Gold == value)
            {
                return;
            }

            m_Gold = value;
            ObscuredPrefs.SetInt(m_ID_Gold, m_Gold);
            ObscuredPrefs.Save();
        }
    }

    public bool isMute
    {
        get
        {
            return m_isMute;
        }

        set
        {
            if (m_isMute == value)
            {
                return;
            }

            m_isMute = value;
            ObscuredPrefs.SetBool(m_ID_Music, m_isMute);
            ObscuredPrefs.Save();
        }
    }

    public bool NoAds
    {
        get
        {
            return m_NoAds;
        }

        set
        {
            if(m_NoAds == value)
            {
                return;
            }

            m_NoAds = value;
            ObscuredPrefs.SetBool(m_ID_NoAds, m_NoAds);
            ObscuredPrefs.Save();
        }
    }

    private void Awake()
    {
        m_Level = PlayerPrefs.GetInt(m_ID_Level, 0);
        m_Score = PlayerPrefs.GetInt(m_ID_Score, 0);
        m_Gold = ObscuredPrefs.GetInt(m_ID_Gold, 0);
        m_isMute = ObscuredPrefs.GetBool(m_ID_Music, false);
        m_NoAds = ObscuredPrefs.GetBool(m_ID_NoAds, false);
        m_NewDay = ObscuredPrefs.GetBool(m_ID_IsNewDay, false);
    }

    public bool NewDay
    {
        get
        {
            // Reads the stored flag on each call instead of the m_NewDay field.
            return ObscuredPrefs.GetBool(m_ID_IsNewDay, false);
        }
    }

    public bool IsNewDay()
    {
        // An empty stored date means there was no earlier play, and it falls through to the
        // not-new path.
        string oldTime = ObscuredPrefs.GetString(m_ID_LastPlayDay, string.Empty);
        if (oldTime != string.Empty)
        {
            Debug.Log("现在：" + DateTime.Now.Date + "----过去：" + oldTime);
            // Counts whole days between today's midnight and the stored date: a date stored
            // yesterday gives 1 and returns true, and one stored today gives 0.
            if ((DateTime.Now.Date - Convert.ToDateTime(oldTime)).Days >= 1)
            {
                m_NewDay = true;
                oldTime = DateTime.Now.ToShortDateString();
                ObscuredPrefs.SetBool(m_ID_IsNewDay, m_NewDay);
                ObscuredPrefs.SetString(m_ID_LastPlayDay, oldTime);
                Debug.Log("新的一天====" + m_NewDay);
                return true;
            }
        }

        // The same day, a first run and a stored date later than today all end up here, which
        // records today and clears the flag.
        oldTime = DateTime.Now.ToShortDateString();
        ObscuredPrefs.SetString(m_ID_LastPlayDay, oldTime);
        m_NewDay = false;
        ObscuredPrefs.SetBool(m_ID_IsNewDay, m_NewDay);
        Debug.Log("并不是新的一天" + m_NewDay);
        ObscuredPrefs.Save();
        return false;
    }
}
