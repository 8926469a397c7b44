/*
 * Sets the frame rate, optional never-sleep screen and cached version at startup. It also offers a
 * temporary time-scale change that restores the earlier scale after a real-time delay. The static
 * members forward to the instance set in Awake, so an App must be in the scene first.
 */
using UnityEngine;
using System.Collections;

namespace BraraNex
{
    public class App : MonoBehaviour
    {
        private static App m_Instance;
        public static string version { get { return m_Instance.m_Version; } }
        private string m_Version;

        [SerializeField]
        private int m_Frame = 60;

        [SerializeField]
        private bool m_NevenSleep = true;

        private void Awake()
        {
            m_Instance = this;
            Application.targetFrameRate = m_Frame;

            if (m_NevenSleep)
            {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            }

            m_Version = Application.version;

            DontDestroyOnLoad(this);
        }
        private float m_TimeScale = 1f;
        private float m_SlowTimeSecond = -1f;
        private bool m_IsSlowing = false;
        public static void SlowTimeForSeconds(float timeScale, float second = 0)
        {
            m_Instance.slowTimeForSeconds(timeScale, second);
        }

        public void slowTimeForSeconds(float timeScale, float second = 0)
        {
            // A second request while a timed change is pending is ignored.
            if (m_IsSlowing)
            {
                return;
            }
            m_IsSlowing = true;
            m_TimeScale = UnityEngine.Time.timeScale;
            if (m_TimeScale == timeScale)
            {
                m_IsSlowing = false;
                return;
            }
            UnityEngine.Time.timeScale = timeScale;
            // Without a positive duration the new scale stays and nothing restores it; for
            // example, SlowTimeForSeconds(0.2f) leaves time at 0.2.
            if (second <= 0)
            {
                m_IsSlowing = false;
                return;
            }
            
            m_SlowTimeSecond = second;
            StartCoroutine(WaitForTimeScale());
        }

        IEnumerator WaitForTimeScale()
        {
            // A realtime wait, so the slowed scale does not stretch the delay: going from 1 to 0.2
            // for 0.5 s, a real 0.5 s passes before 1 is restored.
            yield return new WaitForSecondsRealtime(m_SlowTimeSecond);
            UnityEngine.Time.timeScale = m_TimeScale;
            m_IsSlowing = false;
        }
    }
}
