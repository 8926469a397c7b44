// Stand-in for UnityEngine.UI (Unity's uGUI is not available here): Graphic colour, Image fill,
// Text, Button with its click event (pressed by the player, there is no layout to click on) and
// CanvasScaler's settings. Nothing is drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public class Image : Graphic
    {
        float m_FillAmount = 1f;

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }

    public class Text : Graphic
    {
        string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }

    public class Button : MonoBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public bool interactable = true;

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        /// <summary>Not a Unity API: the player's click. Fires onClick when the button is active, enabled and interactable.</summary>
        public void Press()
        {
            if (isActiveAndEnabled && interactable)
            {
                m_OnClick.Invoke();
            }
        }
    }

    public class CanvasScaler : MonoBehaviour
    {
        public enum ScreenMatchMode
        {
            MatchWidthOrHeight = 0,
            Expand = 1,
            Shrink = 2
        }

        public Vector2 referenceResolution = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        public float matchWidthOrHeight;
    }
}
