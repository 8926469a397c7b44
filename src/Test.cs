/*
 * Sets this object's own material instance to a _Transparency of 0.1 at start.
 */
using UnityEngine;
public class Test : MonoBehaviour
{
    private Material m_Material;
    void Start()
    {
        m_Material = gameObject.GetComponent<MeshRenderer>().material;
        m_Material.SetFloat("_Transparency", 0.1f);
    }

    void Update()
    {
        
    }
}
