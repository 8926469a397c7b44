/*
 * Exposes on/off switches for four camera post-processing effects held in serialized fields, and
 * registers itself in a static Instance so other code can reach it; the last instance to wake
 * becomes Instance. Each property just enables or disables the matching effect component. Radial
 * blur starts disabled on wake and can only be set, not read.
 */
using Colorful;
using DG.Tweening;
using UnityEngine;

public class Model_CameraController : MonoBehaviour
{
    [SerializeField] Pixelate m_Pixelate;
    [SerializeField] RadialBlur m_RadialBlur;
    [SerializeField] Vibrance m_Vibrance;
    [SerializeField] FastMobileBloom m_FastMobileBloom;
    public static Model_CameraController Instance;

    void Awake()
    {
        Instance = this;
        m_RadialBlur.enabled = false;
        Debug.Log(m_RadialBlur); 
        Load();
    }

    public bool showRadialBlur
    {
        set
        {
            m_RadialBlur.enabled = value;
        }
    }

    public bool showPixelate
    {
        get
        {
            return m_Pixelate.enabled;
        }
        set
        {
            m_Pixelate.enabled = value;
        }
    }

    public bool showVibrance
    {
        get
        {
            return m_Vibrance.enabled;
        }
        set
        {
            m_Vibrance.enabled = value;
        }
    }

    public bool showBloom
    {
        get
        {
            return m_FastMobileBloom.enabled;
        }

        set
        {
            m_FastMobileBloom.enabled = value;
        }
    }

    void Load()
    {
    }
}
