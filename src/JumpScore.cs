/*
 * Shows a pooled "+score" popup that pops in, rises and fades, then returns itself to the pool.
 * Every tween runs on unscaled time, so a changed Time.timeScale neither slows nor stops it.
 */
using DG.Tweening;
using BraraNex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 跳动分数
/// </summary>
public class JumpScore : MonoBehaviour
{
    private Text m_ScoreText;
    private Tween m_Tween;
    private Tween m_FadeTween;
    private void OnEnable()
    {
        if(m_ScoreText == null)
        {
            m_ScoreText = GetComponent<Text>();
        }
    }
    /// <summary>
    /// 展示一个分数
    /// </summary>
    public void Show(int score)
    {
        // Killing both tweens lets a reused pooled object restart cleanly even if its last popup
        // had not finished.
        if(m_Tween != null)
        {
            m_Tween.Kill();
        }
        if(m_FadeTween != null)
        {
            m_FadeTween.Kill();
        }
        m_ScoreText.text = "+" + score;
        // A zero-length fade makes the text fully opaque again after the last popup left it
        // transparent.
        m_ScoreText.DOFade(1, 0);
        transform.localScale = Vector3.zero;
        m_Tween = transform.DOScale(1, 0.6f).SetEase(Ease.OutBack).SetUpdate(true).OnComplete(() =>
          {
              // The int overload of Random.Range excludes its maximum, so the rise is 300 to 499
              // local units.
              m_Tween = transform.DOLocalMoveY(transform.localPosition.y + Random.Range(300,500), 1).SetUpdate(true);
              m_FadeTween = m_ScoreText.DOFade(0, 1).SetUpdate(true).SetEase(Ease.OutQuart).OnComplete(() =>
              {
                  BraraNex.PoolManager.Pool.Remove(gameObject);
              });
          });
    }
}
