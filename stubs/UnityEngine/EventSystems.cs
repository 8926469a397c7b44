// Stand-in for UnityEngine.EventSystems (Unity's uGUI event system is not available here): the
// current EventSystem and its UI raycast, which finds nothing because no UI layout exists here.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> s_Enabled = new List<EventSystem>();

        public static EventSystem current { get; set; }

        void OnEnable()
        {
            s_Enabled.Add(this);
            current = this;
        }

        void OnDisable()
        {
            s_Enabled.Remove(this);
            if (current == (object)this)
            {
                current = s_Enabled.Count > 0 ? s_Enabled[s_Enabled.Count - 1] : null;
            }
        }

        /// <summary>UI under the pointer: none, as nothing is laid out on screen.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
        }
    }

    public class PointerEventData
    {
        public Vector2 position;

        // The event system is not kept: nothing here reads it.
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
    }
}
