/*
 * Turns Unity multi-touch input into TouchManager events for up to ten fingers, tracking for each
 * finger id whether it is down and where it was pressed. Each Update first handles the current
 * touches: a new press outside UI raises a down event and the 2D and 3D hit checks, and a held
 * touch may raise a move. It then scans finger ids 0 to 9 and raises a touch-up for each id marked
 * down that no longer appears in Input.touches. m_FingerID and m_TouchPoint hold the touch being
 * processed and are shared by the helper methods, so they must be set before those methods are
 * called.
 */
using UnityEngine;

namespace BraraNex.TouchManager
{
    public class TouchMobile
    {
        private TouchManager m_Manager;
        /// <summary>
        /// Indexed by fingerId; an entry is true while that finger counts as down.
        /// </summary>
        private bool[] m_FingerIDs;
        private int m_FingerID;
        /// <summary>
        /// Press position of each finger. CheckMove never updates it, so moves are measured from
        /// the press point.
        /// </summary>
        private Vector2[] m_LastTouchPoint;
        private Vector2 m_TouchPoint;
        private RaycastHit2D m_Hit2D;
        private RaycastHit m_Hit;
        /// <summary>
        /// True after a frame with no touches, which lets UpdateTouchUp skip its scan.
        /// </summary>
        private bool m_TouchUpAll;
        private readonly int m_MaxTouches = 10;
        /// <summary>
        /// Remains positiveInfinity until the first move in offset mode.
        /// </summary>
        private Vector2 m_Offset = Vector2.positiveInfinity;

        public TouchMobile(TouchManager manager){
            m_FingerIDs = new bool[m_MaxTouches];
            for (int i = 0; i < m_MaxTouches; i++){
                m_FingerIDs[i] = false;
            }

            m_LastTouchPoint = new Vector2[m_MaxTouches];
            for (int i = 0; i < m_MaxTouches; i++){
                m_LastTouchPoint[i] = Vector2.zero;
            }

            m_Manager = manager;
            m_FingerID = -1;
            m_TouchUpAll = true;
        }

        public Vector2 offset
        {
            get { return m_Offset; }
        }

        public void Update(){
            UpdateTouchDown();
            UpdateTouchUp();
        }

        void CheckHit2DObject()
        {
            if (!m_Manager.isTouchAbled2D)
            {
                return;
            }

            m_Hit2D = Physics2D.Raycast(m_Manager.mainCamera.ScreenToWorldPoint(m_TouchPoint), Vector2.zero);
            if (m_Hit2D)
            {
                m_Manager.onTouchDown2D.Invoke(m_Hit2D.collider, m_FingerID);
            }
        }

        void CheckHit3DObject()
        {
            if (!m_Manager.isTouchAbled3D)
            {
                return;
            }
            if (Physics.Raycast(m_Manager.mainCamera.ScreenPointToRay(m_TouchPoint), out m_Hit))
            {
                m_Manager.onTouchDown3D.Invoke(m_Hit.collider, m_FingerID);
            }
        }

        void TouchDown()
        {
            m_FingerIDs[m_FingerID] = true;
            m_LastTouchPoint[m_FingerID] = m_TouchPoint;

            // In offset mode only finger 0 signals a drag start, which it does with a null
            // collider.
            if (m_FingerID == 0 && m_Manager.isCheckTouchOffset)
            {

                m_Manager.onTouchDown2D.Invoke(null, 0);
            }
        }
        void CheckMove()
        {
            if (!m_Manager.isDragMove)
            {
                return;
            }
            if (!m_FingerIDs[m_FingerID])
            {
                return;
            }
            // A move is reported on each frame the touch differs from its press point. For
            // example, a press at (100,200) that is now at (130,200) reports (30,0) in offset
            // mode, or (130,200) otherwise.
            if ((m_TouchPoint - m_LastTouchPoint[m_FingerID]).sqrMagnitude <= 0)
            {
                return;
            }

            if (m_FingerID == 0 && m_Manager.isCheckTouchOffset)
            {
                m_Offset = m_TouchPoint - m_LastTouchPoint[m_FingerID];
                m_Manager.onTouchMove.Invoke(m_Offset, 0);
                
            }
            else
            {
                m_Manager.onTouchMove.Invoke(m_TouchPoint, m_FingerID);
            }
        }

        void UpdateTouchDown(){
            if (Input.touchCount <= 0){
                return;
            }
            m_TouchUpAll = false;

            for (int i = 0; i < Input.touchCount; i++){
                // Touches beyond the tenth in Input.touches are not processed this frame.
                if (i >= m_MaxTouches){
                    return;
                }
                m_FingerID = Input.touches[i].fingerId;
                m_TouchPoint = Input.touches[i].position;
                // A finger id registers a press only once. A press that starts over UI is retried
                // on later frames and registers once the touch leaves the UI.
                if (!m_FingerIDs[m_FingerID] && !m_Manager.isPointerOverUI(m_TouchPoint)){
                    TouchDown();
                    CheckHit2DObject();
                    CheckHit3DObject();
                }
                CheckMove();
            }
        }

        void UpdateTouchUp()
        {
            if (m_TouchUpAll)
            {
                return;
            }
            // Every id from 0 to 9 is compared with the current touches; an id marked down but
            // missing is released and reported exactly once.
            for (int i = 0; i < m_MaxTouches; ++i)
            {
                int _touchID = i;
                ///在当前批次中滑动是否包含ID
                bool _findTouchID = false;
                for (int c = 0; c < Input.touchCount; ++c)
                {
                    if (_touchID == Input.GetTouch(c).fingerId)
                    {
                        _findTouchID = true;
                        break;
                    }
                }
                if (!_findTouchID)
                {
                    if (m_FingerIDs[_touchID])
                    {
                        // Clears the current finger when it is the one being released.
                        if (_touchID == m_FingerID)
                        {
                            m_FingerID = -1;
                        }

                        m_FingerIDs[_touchID] = false;
                        m_Manager.onTouchUp.Invoke(_touchID);
                    }
                }
            }
            // With no touches left, later frames skip the release scan until a new touch arrives.
            if (Input.touchCount <= 0)
            {
                m_TouchUpAll = true;
            }
        }
    }
}
