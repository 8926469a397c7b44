/*
 * Fades a UI Image back and forth between two colours forever, ending any earlier fade first and
 * stopping it when the object is disabled.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 背景颜色
/// </summary>
public class Background : MonoBehaviour
{
    [SerializeField] private ParticleSystem m_Particle;
    private Image m_Image;
    private Tween m_Tween;
    private void OnEnable()
    {
        if(m_Image == null)
        {
            // m_Image is set only here, so ChangeColor needs the object to have been enabled at
            // least once.
            m_Image = GetComponent<Image>();
        }
    }
    private void OnDisable()
    {
        if(m_Tween != null)
        {
            m_Tween.Kill();
        }
    }

    /// <summary>
    /// 改变背景颜色
    /// </summary>
    public void ChangeColor(Color first, Color next)
    {
        if (m_Tween != null)
        {
            m_Tween.Kill();
        }
        // Both colours are forced to alpha 0.7 whatever the caller passes.
        first.a = 0.7f;
        next.a = 0.7f;
        m_Image.color = first;
        // Each leg takes 10 seconds, and Yoyo with -1 loops goes first→next→first without end.
        m_Tween = m_Image.DOColor(next, 10).SetLoops(-1, LoopType.Yoyo);
    }
}
