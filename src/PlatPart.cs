/*
 * One piece of a plat. It is reset for reuse, held at its local origin until its plat falls, and
 * optionally swings back and forth around Y between two angles. Once the plat falls, it fades out
 * through the shader's _Transparency value. ActiveDrop gives it a rigidbody and a push, which is
 * stronger in super mode. Init and OnEnable undo the physics and fade so a pooled piece starts
 * clean.
 */
using DG.Tweening;
using UnityEngine;


public class PlatPart : MonoBehaviour
{
    [SerializeField] private Collider m_Collider;
    [SerializeField] private MeshRenderer m_Mesh;
    [SerializeField] private GameObject m_ChangeColor;
    [SerializeField] private Vector3 m_CoreScale = Vector3.one;
    [SerializeField] private bool m_IsTrigger;
    public Color platColor
    {
        // Reading or writing .material gives this renderer its own material instance, so the
        // colour change affects only this piece.
        set { m_Mesh.material.color = value; }
        get { return m_Mesh.material.color; }
    }
    public bool changeColor
    {
        set
        {
            // Only pieces with an m_ChangeColor object react, and the change shows 0.02 s later
            // through Invoke.
            if (m_ChangeColor != null)
            {
                if (value)
                {
                    Invoke("ShowChangeColor", 0.02f);
                }
                else
                {
                    Invoke("HideChangeColor", 0.02f);
                }
            }
        }
    }

    void HideChangeColor()
    {
        m_ChangeColor.SetActive(false);
    }
    void ShowChangeColor()
    {
        m_ChangeColor.SetActive(true);
    }
    public bool isTrigger
    {
        get { return m_IsTrigger; }
    }
    [SerializeField] private Vector2 m_Rotation;
    [SerializeField] private Vector3 m_CoreRotation;
    public Vector2 rotation
    {
        set
        {
            m_Rotation = value;
        }
    }
    public Vector3 coreRotation
    {
        set
        {
            m_CoreRotation = value;
        }
    }
    public Vector3 coreScale
    {
        set { m_CoreScale = value; }
    }
    private float m_RotateSpeed;
    private Rigidbody m_Rigidbody;
    private Vector3 m_CurrentRotation;
    private Tween m_Tween;
    private bool m_HasRotate;
    private float m_RecycleTime = 2f;
    private Plat m_Plat;
    private float m_MinRotation;
    private float m_MaxRotation;
    private float m_Fade;

    public void Init()
    {
        if (m_Tween != null)
        {
            m_Tween.Kill();
        }
        m_Tween = null;
        if (m_Rigidbody != null)
        {
            // Destroying the added rigidbody returns the piece to a non-physical trigger state.
            // ActiveDrop adds a new one when needed.
            Destroy(m_Rigidbody);
        }
        m_Rigidbody = null;
        m_Collider.isTrigger = true;
        transform.localRotation = Quaternion.Euler(0, m_CoreRotation.y, 0);
        transform.localScale = m_CoreScale;
        m_CurrentRotation = m_CoreRotation;
        // The piece swings only if its two angles differ by at least 5 degrees. For example, (0,
        // 90) swings, while (10, 12) stays still at its core rotation.
        m_HasRotate = Mathf.Abs(m_Rotation.x - m_Rotation.y) >= 5;
        m_RotateSpeed = 0.375f;
        if (m_Plat == null)
        {
            // The owning plat is looked up once, through the PlatHit on the collider, and cached
            // across reuses.
            m_Plat = m_Collider.GetComponent<PlatHit>().plat;
        }
        m_MinRotation = Mathf.Min(m_Rotation.x, m_Rotation.y);
        m_MaxRotation = Mathf.Max(m_Rotation.x, m_Rotation.y);
        m_Fade = 1;
        m_Mesh.material.SetFloat("_Transparency", m_Fade);
    }
    private void OnEnable()
    {
        if (m_Tween != null)
        {
            m_Tween.Kill();
        }
        m_Tween = null;
        if (m_Rigidbody != null)
        {
            Destroy(m_Rigidbody);
        }
        m_Rigidbody = null;
        m_Collider.isTrigger = true;
        // Unlike Init, this also puts the piece back at its local origin.
        transform.localPosition = Vector3.zero;
        m_Fade = 1;
        m_Mesh.material.SetFloat("_Transparency", m_Fade);
    }

    /// <summary>
    /// 碎片激活小碎片
    /// </summary>
    public void ActiveDrop()
    {
        m_Fade = 1;
        if (m_Rigidbody == null)
        {
            m_Rigidbody = gameObject.AddComponent<Rigidbody>();
        }
        // With AddForce's default Force mode, super mode pushes with right×500 and down×150, and
        // normal mode with right×200 and down×100, in the piece's own axes.
        Vector3 velocity = PlatChange.GetInstance().isSuper ? transform.right * 500 + transform.up * -150 : transform.right * 200 + transform.up * -100;
        m_Rigidbody.AddForce(velocity);
    }

    private void FixedUpdate()
    {
        if (m_Plat == null)
        {
            return;
        }
        if (!m_Plat.isFall)
        {            
            // Until the plat falls, the piece is pinned to its local origin every physics step.
            transform.localPosition = Vector3.zero;
        }
        if(m_Plat.isFall)
        {
            // The fade speeds up as the piece becomes clearer: 0.3 per second above 0.7, 1 per
            // second down to 0.5, then 2 per second. Going from 1 to 0.7 takes 1 s, from 0.7 to
            // 0.5 takes 0.2 s, and from 0.5 to 0 takes 0.25 s.
            if(m_Fade >= 0.7f)
            {
                m_Fade -= 0.3f * Time.fixedDeltaTime;
            }
            else if(m_Fade >= 0.5f)
            {
                m_Fade -= 1f * Time.fixedDeltaTime;
            }
            else
            {
                m_Fade -= 2f * Time.fixedDeltaTime;
            }
            m_Mesh.material.SetFloat("_Transparency", m_Fade);

            // A falling piece returns here, so it no longer swings.
            return;
        }
        if (!m_HasRotate)
        {
            return;
        }
        if (GameManager.mainLogic.gameOver)
        {
            return;
        }
        m_CurrentRotation += Vector3.up * m_RotateSpeed;
        if (m_CurrentRotation.y > m_MaxRotation)
        {
            m_CurrentRotation.y = m_MaxRotation;
            // Example: with a maximum of 90 at 89.9, adding 0.375 gives 90.275. The angle is
            // clamped to 90 and the speed becomes -0.375, so the next step swings back.
            m_RotateSpeed *= -1;
        }
        else if (m_CurrentRotation.y < m_MinRotation)
        {
            m_CurrentRotation.y = m_MinRotation;
            m_RotateSpeed *= -1;
        }
        transform.localRotation = Quaternion.Euler(0, m_CurrentRotation.y, 0);
    }
}
