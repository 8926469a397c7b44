/*
 * Mouse counterpart of TouchMobile, driven by the left button and reporting every event with
 * finger id -1. A press outside UI marks the touch as active, records the point and runs the 2D
 * and 3D hit checks. While the button is held, a move is reported whenever the cursor position
 * changes, and releasing the button raises onTouchUp once.
 */
using UnityEngine;

namespace BraraNex.TouchManager
{
    public class TouchPlatform
    {
        private TouchManager m_Manager;
        private bool m_IsOnTouch;
        private Vector2 m_LastPoint;
        private Vector2 m_Point;
        private RaycastHit2D m_Hit2D;
        private RaycastHit m_Hit;
        /// <summary>
        /// Press point in offset mode; offsets are measured from it, not from the previous frame.
        /// </summary>
        private Vector2 m_TouchCorePoint;
        private Vector2 m_Offset;
        public TouchPlatform(TouchManager manager){
            m_Manager = manager;
        }

        public void Update(){
            UpdateTouchDown();
            UpdateTouchUp();
        }

        public Vector2 offset
        {
            get { return m_Offset; }
        }

        void CheckHit2DObject(){
            if (!m_Manager.isTouchAbled2D){
                return;
            }

            m_Hit2D = Physics2D.Raycast(m_Manager.mainCamera.ScreenToWorldPoint(m_Point), Vector2.zero);
            if (m_Hit2D){
                m_Manager.onTouchDown2D.Invoke(m_Hit2D.collider, -1);
            }
        }

        void CheckHit3DObject(){
            if (! m_Manager.isTouchAbled3D){
                return;
            }
            if(Physics.Raycast(m_Manager.mainCamera.ScreenPointToRay(m_Point), out m_Hit)){
                m_Manager.onTouchDown3D.Invoke(m_Hit.collider, -1);
            }
        }
        void TouchDown(){
            m_IsOnTouch = true;
            m_LastPoint = m_Point;
            if (!m_Manager.isCheckTouchOffset)
            {
                return;
            }
            m_TouchCorePoint = m_Point;
            // In offset mode a null collider marks the start of the drag.
            m_Manager.onTouchDown2D.Invoke(null, -1);
        }

        void CheckMove(){
            if (!m_Manager.isDragMove){
                return;
            }
            if (!m_IsOnTouch){
                return;
            }
            if ((m_Point - m_LastPoint).sqrMagnitude <= 0){
                return;
            }
            // Updated on each reported move, so a frame whose cursor did not move raises nothing.
            // For example, a press at (10,10) dragged to (15,10) and then (20,10) reports offsets
            // (5,0) and (10,0).
            m_LastPoint = m_Point;
            if (m_Manager.isCheckTouchOffset)
            {
                m_Offset = m_Point - m_TouchCorePoint;
                m_Manager.onTouchMove.Invoke(m_Offset, -1);
            }
            else
            {
                m_Manager.onTouchMove.Invoke(m_Point, -1);
            }
        }

        void UpdateTouchDown(){
            if (Input.GetMouseButton(0)){
                m_Point = Input.mousePosition;
                // A press over UI is ignored but retried each frame while the button stays down.
                if(!m_IsOnTouch && !m_Manager.isPointerOverUI(m_Point)){
                    TouchDown();
                    CheckHit2DObject();
                    CheckHit3DObject();
                }
                CheckMove();
            }
        }

        void UpdateTouchUp(){
            if (!Input.GetMouseButton(0)){
                if (m_IsOnTouch){
                    m_Manager.onTouchUp.Invoke(-1);
                }
                // Resetting here lets the next button press register as a new touch.
                m_IsOnTouch = false;
            }
        }
    }
}
