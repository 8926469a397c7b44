/*
 * Central input component. On Awake it stores itself in the static instance, caches Camera.main
 * and creates either a TouchMobile helper on mobile platforms or a TouchPlatform (mouse) helper
 * elsewhere. Update forwards each frame to whichever helper exists. The helpers read the settings
 * through the public properties and raise the four serialised UnityEvents for touch down on a 2D
 * or 3D collider, move and up, passing a finger id, or -1 for the mouse. isPointerOverUI lets the
 * helpers ignore presses that land on UGUI elements. When offset checking is on, Awake switches
 * the component into a drag-only mode that reports movement offsets instead of hit objects.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Sirenix.OdinInspector;
using System.Collections.Generic;

namespace BraraNex.TouchManager{
    public class TouchManager : MonoBehaviour{
        #region 变量
        [Title("响应事件")]
        [SerializeField]
        private TouchDown2DEvent m_TouchDown2D = new TouchDown2DEvent();
        [SerializeField]
        private TouchDown3DEvent m_TouchDown3D = new TouchDown3DEvent();
        /// <summary>
        /// Carries either the current screen point or, in offset mode, a movement offset, together
        /// with the finger id.
        /// </summary>
        [SerializeField]
        private TouchMoveEvent m_TouchMove = new TouchMoveEvent();
        [SerializeField]
        private TouchUpEvent m_TouchUp = new TouchUpEvent();

        [Title("参数")]
        [Tooltip("是否追踪点击移动")]
        [SerializeField]
        private bool m_IsMove;

        [Tooltip("2D部分是否可以点击")]
        [SerializeField]
        private bool m_TouchAbled_2D;

        [Tooltip("3D部分是否可以点击")]
        [SerializeField]
        private bool m_TouchAbled_3D;

        [Tooltip("是否判断UGUI阻拦")]
        [SerializeField]
        private bool m_TouchOverUI = true;

        /// <summary>
        /// When set, Awake keeps this component across scene loads.
        /// </summary>
        [SerializeField]
        private bool m_DontDestroy = true;

        [Title("操作")]
        [Tooltip("检测碰触物体")]
        [SerializeField]
        private bool m_IsCheckTocuhObject = true;

        [Tooltip("检测触碰点位移")]
        [SerializeField]
        private bool m_IsCheckTouchOffest;

        private Camera m_MainCamera;
        private TouchMobile m_Mobile;
        private TouchPlatform m_Platform;
        /// <summary>
        /// Assigned in Awake, so the most recently woken TouchManager replaces any earlier one.
        /// </summary>
        public static TouchManager instance;
        private PointerEventData m_EventDataCurrentPosition;
        /// <summary>
        /// Refilled with a new list on each isPointerOverUI call.
        /// </summary>
        private List<RaycastResult> m_RaycastResults;

        #endregion

        #region 属性
        [System.Serializable]
        public class TouchUpEvent : UnityEvent<int>{

        }
        [System.Serializable]
        public class TouchMoveEvent : UnityEvent<Vector2,int>{

        }
        [System.Serializable]
        public class TouchDown2DEvent : UnityEvent<Collider2D,int> {

        }
        [System.Serializable]
        public class TouchDown3DEvent : UnityEvent<Collider,int>{

        }

        public TouchDown2DEvent onTouchDown2D
        {
            get { return m_TouchDown2D; }
            set { m_TouchDown2D = value; }
        }
        public TouchDown3DEvent onTouchDown3D
        {
            get { return m_TouchDown3D; }
            set { m_TouchDown3D = value; }
        }
        public TouchMoveEvent onTouchMove
        {
            get { return m_TouchMove; }
            set { m_TouchMove = value; }
        }
        public TouchUpEvent onTouchUp
        {
            get{ return m_TouchUp; }
            set { m_TouchUp = value; }
        }
        /// <summary>
        /// Removes the listeners added from script on all four events, so subscribers are no longer
        /// called once the manager is gone.
        /// </summary>
        private void OnDestroy()
        {
            if (m_TouchUp != null)
            {
                m_TouchUp.RemoveAllListeners();
            }

            if (m_TouchMove != null)
            {
                m_TouchMove.RemoveAllListeners();
            }

            if (m_TouchDown2D != null)
            {
                m_TouchDown2D.RemoveAllListeners();
            }

            if (m_TouchDown3D != null)
            {
                m_TouchDown3D.RemoveAllListeners();
            }
        }

        public bool isTouchAbled2D
        {
            get { return m_TouchAbled_2D; }
        }

        public bool isTouchAbled3D
        {
            get { return m_TouchAbled_3D; }
        }

        public bool isDragMove
        {
            get { return m_IsMove; }
        }

        public Camera mainCamera
        {
            get { return m_MainCamera; }
        }

        public bool isCheckTouchObject
        {
            get { return m_IsCheckTocuhObject;}
        }

        public bool isCheckTouchOffset
        {
            get { return m_IsCheckTouchOffest;}
        }

        /// <summary>
        /// Returns the active helper's last movement offset, which changes only in offset mode.
        /// Before any drag, the mobile value is Vector2.positiveInfinity and the mouse value is
        /// zero.
        /// </summary>
        public Vector2 offset
        {
            get
            {
                if (Application.isMobilePlatform)
                {
                    return m_Mobile.offset;
                }
                else
                {
                    return m_Platform.offset;
                }
            }
        }

        #endregion

        #region Unity 声明周期

        private void Awake(){
            instance = this;
            // Created once and reused by every isPointerOverUI call; it is bound to the
            // EventSystem that is current during Awake.
            m_EventDataCurrentPosition = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            // Camera.main is read only here, so a camera that becomes main later is not used.
            m_MainCamera = Camera.main;

            // Only one helper is created, and Update and offset both depend on this same platform
            // check.
            if(Application.isMobilePlatform){
                m_Mobile = new TouchMobile(this);
            }else{
                m_Platform = new TouchPlatform(this);
            }

            // Offset mode turns off hit detection and both click layers and forces move tracking
            // on. The helpers then report only the drag start, offsets and release.
            if (m_IsCheckTouchOffest)
            {
                m_IsCheckTocuhObject = false;
                m_TouchAbled_2D = false;
                m_TouchAbled_3D = false;
                m_IsMove = true;
            }

            if (m_DontDestroy)
            {
                DontDestroyOnLoad(this);
            }
        }

        private void Update(){
            if (m_Mobile != null){
                m_Mobile.Update();
            }else if (m_Platform != null){
                m_Platform.Update();
            }
        }

        public bool isPointerOverUI(Vector3 point)
        {
            if (!m_TouchOverUI)
            {
                return false;
            }
            // Reuses the cached event data with the new position; any UI raycast hit at that point
            // counts as being over UI.
            m_EventDataCurrentPosition.position = point;
            m_RaycastResults = new List<RaycastResult>();
            //UGUI是通过图像透明度来决定是否屏蔽的。
            UnityEngine.EventSystems.EventSystem.current.RaycastAll(m_EventDataCurrentPosition, m_RaycastResults);
            return m_RaycastResults.Count > 0;
        }

        #endregion

    }
}
