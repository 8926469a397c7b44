/*
 * Drives one unlockable effect toggle: a checkmark whose on/off state is kept in PlayerPrefs under
 * m_CheckID and gated by a level threshold. CheckLevel must run before the toggle works, since
 * m_IsCanCheck starts false.
 */
using UnityEngine;
using UnityEngine.UI;

public class Model_ChangeCameraState : MonoBehaviour
{
    public int unlockLevel;
    [SerializeField] GameObject m_Check;
    [SerializeField] Text tip;

    bool m_IsCanCheck;
    bool m_IsChecked;
    [SerializeField] string m_CheckID = string.Empty;

    private void Start()
    {
        m_IsChecked = PlayerPrefs.GetInt(m_CheckID, 0) > 0;
        m_Check.gameObject.SetActive(m_IsChecked);
        tip.text = string.Format("Unlock upon passing {0} level ", unlockLevel);
    }

    public bool ShowEffect
    {
        get
        {
            // Reports on only when the toggle is both unlocked and checked, so a saved checked
            // state reads as off while locked.
            return canCheck == true && m_IsChecked == true;
        }

        set
        {
            // Writes and saves only on an actual change while unlocked; any other assignment is
            // ignored.
            if(canCheck == true && m_IsChecked != value)
            {
                m_IsChecked = value;
                m_Check.gameObject.SetActive(m_IsChecked);
                PlayerPrefs.SetInt(m_CheckID, m_IsChecked ? 1 : 0);
                PlayerPrefs.Save();
            }
        }
    }

    public bool canCheck
    {
        get
        {
            return m_IsCanCheck;
        }
    }

    public void CheckLevel(int level)
    {
        m_IsCanCheck = level >= unlockLevel;
        tip.gameObject.SetActive(!m_IsCanCheck);
    }
}
