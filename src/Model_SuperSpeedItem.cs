/*
 * Places a pickup at a local position with a random or given yaw. While it is shown, it spins its
 * child m_Obj around the Y axis at 20 degrees per second in unscaled time. Show and Hide keep
 * isShown in step with the object's active state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Model_SuperSpeedItem : MonoBehaviour
{
    [SerializeField] Transform m_Obj;
    float m_Speed = 20;
    public Plat plat;
    public bool isShown = false;

    void Awake()
    {
        isShown = false;
    }

    public void Show(Vector3 position, bool randomDegree = true, float degree = 0)
    {
        transform.localPosition = position;
        if (randomDegree)
        {
            // Integer Random.Range gives whole degrees from 0 to 359.
            transform.localRotation = Quaternion.Euler(new Vector3(0, Random.Range(0, 360), 0));
        }
        else {
            transform.localRotation = Quaternion.Euler(new Vector3(0, degree, 0));
        }
        
        gameObject.SetActive(true);
        isShown = true;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        isShown = false;
    }

    void Rotate()
    {
        if (m_Obj == null)
        {
            return;
        }
        
        m_Obj.localEulerAngles = new Vector3(0, m_Obj.localEulerAngles.y + m_Speed * Time.unscaledDeltaTime);
    }

    void Update()
    {
        if (!isShown)
        {
            return;
        }
        
        Rotate();
    }
}
