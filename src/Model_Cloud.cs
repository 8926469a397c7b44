/*
 * Moves a UI cloud rightwards at a random speed in unscaled time, and wraps it back to just left
 * of m_XMin once it passes m_XMax. Init must run before the first Update because it caches the
 * RectTransform.
 */
using DG.Tweening;
using UnityEngine;

public class Model_Cloud : MonoBehaviour
{
    [SerializeField] float m_Speed = 15;
    [SerializeField] float m_ZMin;
    [SerializeField] float m_ZMax;
    [SerializeField] float m_XMin;
    [SerializeField] float m_XMax;
    [SerializeField] float m_YMin;
    [SerializeField] float m_YMax;
    RectTransform m_Cloud;

    public void Init()
    {
        // Random.Range with int arguments gives 15 to 44, excluding 45.
        m_Speed = UnityEngine.Random.Range(15, 45);
        if (m_Cloud == null)
        {
            m_Cloud = transform as RectTransform;
        }
        // The first placement stays at least 200 units short of m_XMax.
        UpdateStartPosition(UnityEngine.Random.Range(m_XMin, m_XMax - 200));
    }

    void UpdateStartPosition(float startX)
    {
        m_Cloud.localPosition = new Vector3(startX, UnityEngine.Random.Range(m_YMin, m_YMax), UnityEngine.Random.Range(m_ZMin, m_ZMax));
    }

    void Update()
    {
        m_Cloud.anchoredPosition = new Vector2(m_Cloud.anchoredPosition.x + m_Speed * Time.unscaledDeltaTime, m_Cloud.anchoredPosition.y);
        if (m_Cloud.anchoredPosition.x >= m_XMax)
        {
            m_Speed = UnityEngine.Random.Range(15, 45);
            UpdateStartPosition(UnityEngine.Random.Range(m_XMin - 100, m_XMin));
        }
    }
}
