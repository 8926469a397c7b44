// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D, an asset-store package not available
// here): while enabled, the camera follows its targets' y (weighted by their vertical influence,
// plus their offset) in LateUpdate, closing in quickly; ResetMovement snaps to them at once.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class CameraTarget
    {
        public Transform TargetTransform;
        public float TargetInfluenceH = 1f;
        public float TargetInfluenceV = 1f;
        public Vector2 TargetOffset;
    }

    public class ProCamera2D : MonoBehaviour
    {
        /// <summary>How fast the camera closes in: the gap shrinks by e^(-FollowRate * seconds).</summary>
        public float FollowRate = 15f;

        public List<CameraTarget> CameraTargets = new List<CameraTarget>();

        /// <summary>Adds a target, or replaces the entry of a transform that is already a target.</summary>
        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f, float duration = 0f, Vector2 targetOffset = default(Vector2))
        {
            var target = new CameraTarget
            {
                TargetTransform = targetTransform,
                TargetInfluenceH = targetInfluenceH,
                TargetInfluenceV = targetInfluenceV,
                TargetOffset = targetOffset
            };
            int index = CameraTargets.FindIndex(t => t.TargetTransform == targetTransform);
            if (index >= 0)
            {
                CameraTargets[index] = target;
            }
            else
            {
                CameraTargets.Add(target);
            }
            return target;
        }

        /// <summary>Puts the camera on its targets at once.</summary>
        public void ResetMovement()
        {
            float y;
            if (TargetY(out y))
            {
                SetY(y);
            }
        }

        void LateUpdate()
        {
            float y;
            if (!TargetY(out y))
            {
                return;
            }
            float current = transform.position.y;
            float next = current + (y - current) * (1f - Mathf.Exp(-FollowRate * Time.deltaTime));
            SetY(Mathf.Abs(y - next) < 0.001f ? y : next);
        }

        bool TargetY(out float y)
        {
            float sum = 0f, weight = 0f;
            foreach (CameraTarget t in CameraTargets)
            {
                if (t.TargetTransform == null)
                {
                    continue;
                }
                sum += (t.TargetTransform.position.y + t.TargetOffset.y) * t.TargetInfluenceV;
                weight += t.TargetInfluenceV;
            }
            y = weight > 0f ? sum / weight : 0f;
            return weight > 0f;
        }

        void SetY(float y)
        {
            Vector3 p = transform.position;
            transform.position = new Vector3(p.x, y, p.z);
        }
    }
}
