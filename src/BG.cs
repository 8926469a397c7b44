/*
 * Controls the background clouds by scene: each cloud is set up once at start, then every frame
 * all of them are shown while the active scene is named "Main" and hidden otherwise.
 */
using BraraNex;
using UnityEngine;
using UnityEngine.SceneManagement;
/// <summary>
/// 背景
/// </summary>
public class BG : MonoBehaviour
{
    [SerializeField] private Model_Cloud[] m_Clouds;
    void Start()
    {        
        for (int i = 0; i < m_Clouds.Length; i++)
        {
            m_Clouds[i].Init();
        }
    }
    void Update()
    {
        // This runs every frame, so cloud visibility follows any change of active scene with no
        // other call.
        if(SceneManager.GetActiveScene().name == "Main")
        {
            for (int i = 0; i < m_Clouds.Length; i++)
            {
                m_Clouds[i].gameObject.SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < m_Clouds.Length; i++)
            {
                m_Clouds[i].gameObject.SetActive(false);
            }
        }
    }
}
