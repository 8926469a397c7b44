/*
 * Converts pointer input into canvas units for a CanvasScaler and keeps RectTransforms inside the
 * visible canvas area. GetUGUISize and GetContainerSize both turn the scaler's reference
 * resolution into the canvas size the current screen actually shows: they hold one axis at its
 * reference value and stretch the other by the screen aspect. TouchToUGUI uses the first to map a
 * pointer. CheckUIIsOutScreen uses the second to push an element back inside with a DOTween
 * animation. The GetComponent overloads return an existing component or add one.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace BraraNex.UI
{
    public class Utils
    {
        /// <summary>
        /// On mobile this reads the first touch, so Input.GetTouch(0) needs at least one active
        /// touch when called; elsewhere it returns the mouse position. Both are in pixels with the
        /// origin at the bottom-left.
        /// </summary>
        public static Vector3 getTouchPosition
        {
            get
            {
                Vector3 value = Vector3.zero;

                if (Application.isMobilePlatform)
                {
                    value = Input.GetTouch(0).position;
                }
                else
                {
                    value = Input.mousePosition;
                }

                return value;
            }
        }

        public static Vector2 TouchToUGUI(CanvasScaler canvasScaler)
        {
            Vector2 value = Vector2.zero;

            Vector3 position = getTouchPosition;

            Vector2 ugui = GetUGUISize(canvasScaler);

            // Normalises the pointer to 0..1 of the screen, then scales it to canvas units. For
            // example, a 2400x1080 screen with a 1920x864 canvas maps (1200, 540) to (960, 432),
            // still measured from the bottom-left.
            float pX = position.x / Screen.width;
            float pY = position.y / Screen.height;

            value.x = pX * ugui.x;
            value.y = pY * ugui.y;

            return value;
        }

        public static Vector2 GetUGUISize(CanvasScaler canvasScaler)
        {
            Vector2 value = Vector2.zero;
            value.x = canvasScaler.referenceResolution.x;
            value.y = canvasScaler.referenceResolution.y;

            // Only match weights of exactly 0 or 1 change the size. Any other weight returns the
            // reference resolution unchanged, and so does every other match mode, after logging an
            // error.
            switch (canvasScaler.screenMatchMode)
            {
                case CanvasScaler.ScreenMatchMode.MatchWidthOrHeight:
                    if (canvasScaler.matchWidthOrHeight == 0.0f)
                    {
                        // Width stays at the reference and height follows the screen aspect. A
                        // 1920x1080 reference on a 2400x1080 screen gives a scale of 1.25 and a
                        // height of 864.
                        value.y = Screen.height / (Screen.width / value.x);
                    }
                    else if (canvasScaler.matchWidthOrHeight == 1.0f)
                    {
                        value.x = Screen.width / (Screen.height / value.y);
                    }
                    break;
                default:
                    Debug.LogError("对齐格式没有FIX");
                    break;
            }

            return value;
        }

        public static Tweener CheckUIIsOutScreen(RectTransform ui, CanvasScaler uiScaler, bool useTweenerBack = true)
        {
            return CheckUIIsOutScreen(ui, GetContainerSize(uiScaler), useTweenerBack);
        }

        public static Tweener CheckUIIsOutScreen(RectTransform ui, Vector2 containerSize, bool useTweenerBack = true)
        {
            Tweener tweener = null;

            Vector2 ui_size = ui.sizeDelta;
            Vector2 container_size = new Vector2(containerSize.x * 0.5f, containerSize.y * 0.5f);
            Vector2 ui_anchoredPosition = ui.anchoredPosition;

            // Treats anchoredPosition as the offset of the element's centre from the container's
            // centre, so dX is how far its outer edge passes the container's half-width. Example:
            // a container 1920 wide and an element 400 wide at x 900 gives 900 + 200 - 960 = 140.
            float dX = Mathf.Abs(ui_anchoredPosition.x) + ui_size.x * 0.5f - container_size.x;
            float dY = Mathf.Abs(ui_anchoredPosition.y) + ui_size.y * 0.5f - container_size.y;

            if (dX > 0)
            {
                // An overflow on the positive side is negated so that adding it moves the element
                // back towards the centre; in the example the target x becomes 760.
                if (ui_anchoredPosition.x > 0)
                {
                    dX *= -1;
                }
            }
            else
            {
                // Zero means this axis needs no correction; the tween is skipped only when both
                // axes are zero.
                dX = 0;
            }
            if (dY > 0)
            {
                if (ui_anchoredPosition.y > 0)
                {
                    dY *= -1;
                }
            }
            else
            {
                dY = 0;
            }

            if (useTweenerBack)
            {
                if (!(dY == 0 && dX == 0))
                {
                    // Moves over 0.5 s with OutCubic. SetUpdate(true) makes the tween ignore
                    // Time.timeScale, so it still plays while the game is paused. Callers get null
                    // when nothing overflows or useTweenerBack is false.
                    tweener = ui.DOAnchorPos(new Vector2(ui_anchoredPosition.x + dX, ui_anchoredPosition.y + dY), 0.5f).SetEase(Ease.OutCubic).SetUpdate(true);
                }
            }

            return tweener;
        }

        public static Vector2 GetContainerSize(CanvasScaler uiScaler)
        {
            Vector2 value = uiScaler.referenceResolution;

            Vector2 result = Vector2.zero;

            // Unlike GetUGUISize, a MatchWidthOrHeight weight other than 0 or 1 leaves the result
            // at Vector2.zero.
            switch (uiScaler.screenMatchMode)
            {
                case CanvasScaler.ScreenMatchMode.MatchWidthOrHeight:
                    if (uiScaler.matchWidthOrHeight == 0.0f)
                    {
                        result = MatchScreen(true, value);
                    }
                    else if (uiScaler.matchWidthOrHeight == 1.0f)
                    {
                        result = MatchScreen(false, value);
                    }
                    break;
                case CanvasScaler.ScreenMatchMode.Expand:
                    {
                        float widthRatio = Screen.width / value.x;
                        float heightRatio = Screen.height / value.y;

                        // Expand matches the axis with the smaller scale, so the container is at
                        // least the reference size on both axes. A 1920x1080 reference on a
                        // 2400x1080 screen gives ratios 1.25 and 1.0, matches height and yields
                        // 2400x1080.
                        if (widthRatio < heightRatio)
                        {
                            result = MatchScreen(true, value);
                        }
                        else
                        {
                            result = MatchScreen(false, value);
                        }
                    }
                    break;
                case CanvasScaler.ScreenMatchMode.Shrink:
                    {
                        float widthRatio = Screen.width / value.x;
                        float heightRatio = Screen.height / value.y;

                        // Shrink matches the larger scale instead, so the container fits within
                        // the reference; the same screen matches width and yields 1920x864.
                        if (widthRatio > heightRatio)
                        {
                            result = MatchScreen(true, value);
                        }
                        else
                        {
                            result = MatchScreen(false, value);
                        }
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Keeps the matched axis at its design value and divides the other screen dimension by the
        /// matched axis's pixels-per-unit scale.
        /// </summary>
        static Vector2 MatchScreen(bool matchWidth, Vector2 designSize)
        {
            Vector2 result = Vector2.zero;
            if (matchWidth)
            {
                float ratio = Screen.width / designSize.x;
                result.x = designSize.x;
                result.y = Screen.height / ratio;
            }
            else
            {
                float ratio = Screen.height / designSize.y;
                result.y = designSize.y;
                result.x = Screen.width / ratio;
            }

            return result;
        }

        /// <summary>
        /// Get-or-add: the component is added only when the GameObject has none of type T. The
        /// Transform and Component overloads forward to this one through their gameObject.
        /// </summary>
        public static T GetComponent<T>(GameObject go) where T : Component
        {
            T com = go.GetComponent<T>();

            if (com == null)
            {
                com = go.AddComponent<T>();
            }

            return com;
        }

        public static T GetComponent<T>(Transform trans) where T : Component
        {
            return GetComponent<T>(trans.gameObject);
        }

        public static T GetComponent<T>(Component component) where T : Component
        {
            return GetComponent<T>(component.gameObject);
        }
    }
}
