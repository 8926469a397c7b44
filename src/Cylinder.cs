/*
 * Write-only properties set the mesh's material color and the vertical scale. Each setter returns
 * early when the value is unchanged, and height resets the x and z scale to 1.
 */
using UnityEngine;

public class Cylinder : MonoBehaviour {
    [SerializeField]
    private MeshRenderer m_Cylinder;

    Color m_Color = Color.white;
    public Color color { set {
            if (m_Color == value) return;
            m_Color = value;
            m_Cylinder.material.color = m_Color;
        }
    }

    float m_Height = 1;
    public float height {
        set {
            if (m_Height == value) return;
            m_Height = value;
            transform.localScale = new Vector3(1, m_Height, 1);
        }
    }
}
