/*
 * Eases a fill image toward a target energy value with SmoothStep each frame, and snaps to the
 * target once within 0.05. The object hides on wake until Init shows it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Model_EnergyBar : MonoBehaviour
{
    public static Model_EnergyBar Instance;
    [SerializeField] Image m_EnergyBar;

    float m_Current = 0;
    float m_Target = 0;
    float m_Max = 0.01f;

    void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
    }

    public void Init(bool show)
    {
        m_Target = 0;
        m_Current = 0;
        m_EnergyBar.fillAmount = m_Current * m_Max;
        gameObject.SetActive(show);
    }

    public int value
    {
        set {
            m_Target = value;
            // m_Max of 0.01 gives a cap of 100, and fillAmount is the value times 0.01, so a value
            // of 100 fills the bar and 50 fills half of it.
            float max = m_Max * 100 * 100;
            m_Target = m_Target >= max ? max : m_Target;
        }
    }

    void Update()
    {
        if(m_Target == m_Current)
        {
            return;
        }

        m_Current = Mathf.SmoothStep(m_Current, m_Target, 10.0f * Time.deltaTime);
        if(Mathf.Abs(m_Target - m_Current) <= 0.05f)
        {
            m_Current = m_Target;
        }
        m_EnergyBar.fillAmount = m_Current * m_Max;
    }
}
