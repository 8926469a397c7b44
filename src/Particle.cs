/*
 * Tints the start colour of every listed particle system and activates the object. When
 * m_ActiveTime is positive, it deactivates the object again after that many seconds; disabling
 * early stops the pending timer, so the next enable starts a fresh one.
 */
using BraraNex;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Particle : MonoBehaviour
{
    [SerializeField] ParticleSystem[] m_Particles;
    [SerializeField] float m_ActiveTime = 1.5f;

    public void Show(Color color)
    {
        for (int i = 0; i < m_Particles.Length; i++)
        {
            var m = m_Particles[i].main;
            m.startColor = color;
        }
        gameObject.SetActive(true);
    }

    void OnEnable()
    {
        if(m_ActiveTime > 0)
        StartCoroutine("Remove");
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator Remove()
    {
        yield return new WaitForSeconds(m_ActiveTime);
        gameObject.SetActive(false);
    }
}
