/*
 * Keeps a ProCamera2D camera on the player. InitData fetches the camera and shake components from
 * the main camera on first use and registers the player as a follow target. SetPosition and Init
 * place and reset the camera, and Follow switches tracking by enabling or disabling the component.
 * Outside unlimited mode, LateUpdate turns tracking off once the camera is at height 20 or lower.
 */
using DG.Tweening;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
public class CameraManager : MonoBehaviour
{
    [SerializeField] private Transform m_Player;

    private ProCamera2D m_ProCamera2D;
    private ProCamera2DShake m_CameraShake;

    public Transform cameraTransform
    {
        get { return m_ProCamera2D.transform; }
    }
    public void SetPosition(float positionY)
    {
        InitData();
        // The camera goes to x 0 and z -23.5 in its parent's space; MainLogic passes the player's
        // start height plus 8.
        m_ProCamera2D.transform.localPosition = new Vector3(0, positionY, -23.5f);
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    private void InitData()
    {
        if (m_ProCamera2D == null)
        {
            m_ProCamera2D = Camera.main.GetComponent<ProCamera2D>();
        }
        if (m_CameraShake == null)
        {
            m_CameraShake = Camera.main.GetComponent<ProCamera2DShake>();
        }
        // The player is targeted with full influence on both axes, no transition time and a 6-unit
        // vertical offset. This call repeats on every SetPosition and Init.
        m_ProCamera2D.AddCameraTarget(m_Player, 1f, 1, 0, new Vector2(0, 6f));
    }

    public void Init()
    {
        InitData();
        Follow(false);
        m_ProCamera2D.ResetMovement();
    }

    public void Follow(bool isFollow)
    {
        m_ProCamera2D.enabled = isFollow;
    }

    public void Shake(bool slowTime, bool isBigShake = false)
    {
        if (m_CameraShake == null)
            return;

        if (slowTime)
            BraraNex.App.SlowTimeForSeconds(0.5f, 1f);

        var shake = 0;

        if (isBigShake) shake = 1;

        m_CameraShake.Shake(shake);
    }

    public void LateUpdate()
    {
        if (m_ProCamera2D == null)
        {
            return;
        }

        if (!PlatChange.GetInstance().isUnlimited)
        {
            if (m_ProCamera2D.enabled)
            {
                if (m_ProCamera2D.transform.localPosition.y <= 20)
                {
                    Follow(false);
                }
            }
        }
    }
}
