/*
 * Links a hit collider to its Plat and forwards the platform's fall state. It also compares a ball
 * colour with the material colour of the first MeshRenderer among its children. Enabling the
 * object hides all of its child objects.
 */
using UnityEngine;

public class PlatHit : MonoBehaviour
{
    [SerializeField] Plat m_Plat;
    Material m_Mat;

    public Plat plat
    {
        get
        {
            return m_Plat;
        }
    }

    public bool isFall
    {
        get
        {
            return m_Plat.isFall;
        }
    }

    void OnEnable()
    {
        if (transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
    // 检查小球碰撞平台的颜色与平台的颜色是否一致
    public bool CheckColorIsSame(Color color)
    {
        if (currentColor == color)
        {
            return true;
        }
        return false;

    }

    public Color currentColor
    {
        get
        {
            // The material is fetched once and cached; Renderer.material gives the renderer's own
            // instance. Colours must match exactly.
            if (m_Mat == null)
                m_Mat = transform.GetComponentInChildren<MeshRenderer>().material;
            return m_Mat.color;
        }
    }

    public bool showRainbow
    {
        set
        {
            
        }
    }
}
