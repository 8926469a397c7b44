/*
 * Tutorial overlay with a hand that sweeps back and forth, plus a persisted flag recording that
 * the player has seen it. Show pops the panel in; Hide sets the flag and scales the panel out
 * before deactivating it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Panel_Tutorial : MonoBehaviour {

    private static string m_HasCheckedID = "tutorial check";
    private static int m_HasChecked;
    public static bool hasChecked
    {
        // A positive cached value is returned without reading PlayerPrefs; while the flag is
        // unset, every read checks PlayerPrefs again.
        get
        {
            if (m_HasChecked <= 0)
            {
                m_HasChecked = PlayerPrefs.GetInt(m_HasCheckedID);
            }
            return m_HasChecked > 0;
        }
        set
        {
            // Writes only when the value changes, so repeated sets cause no PlayerPrefs save.
            if (value && m_HasChecked > 0 || !value && m_HasChecked <= 0)
            {
                return;
            }

            if (value)
            {
                m_HasChecked = 1;
            }
            else
            {
                m_HasChecked = 0;
            }
            PlayerPrefs.SetInt(m_HasCheckedID, m_HasChecked);
            PlayerPrefs.Save();
        }
    }

    [SerializeField]
    private RectTransform m_Hand;
    [SerializeField]
    private float m_HandSpeed = 10f;
    private float m_HandY = -74f;
    private float m_Speed;

    private Tween m_Tween;

    public void Show()
    {
        if (m_Tween != null)
        {
            m_Tween.Kill();
        }
        transform.localScale = Vector3.zero;
        m_Tween = transform.DOScale(1f, 0.5f).SetUpdate(true).SetEase(Ease.OutBack);
        m_Speed = m_HandSpeed;
        m_Hand.anchoredPosition = new Vector2(0f, m_HandY);
    }

    private void Update()
    {
        // Unscaled time keeps the hand moving while the game is paused or slowed. At the default
        // speed of 10, one sweep from -100 to 100 takes 20 seconds.
        m_Hand.anchoredPosition = new Vector2(m_Hand.anchoredPosition.x + m_Speed * Time.unscaledDeltaTime, m_HandY);
        if (m_Hand.anchoredPosition.x <= -100f)
        {
            // Clamps at the edge and reverses direction.
            m_Hand.anchoredPosition = new Vector2(-100f, m_HandY);
            m_Speed = m_HandSpeed;
        }
        else if (m_Hand.anchoredPosition.x >= 100f)
        {
            m_Hand.anchoredPosition = new Vector2(100f, m_HandY);
            m_Speed = -m_HandSpeed;
        }
    }

    public void Hide()
    {
        hasChecked = true;
        m_Tween = transform.DOScale(0f, 0.5f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(delegate
        {
            gameObject.SetActive(false);
        });
    }
}
