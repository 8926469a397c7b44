// Stand-in for UnityEngine's runtime statics (Unity's engine is not available here): Time,
// Application, Screen, Debug, Input, the script attributes, yield instructions and Resources.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Simulated time: the frame loop in Engine advances it, never the wall clock.</summary>
    public static class Time
    {
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        internal static double s_Time, s_UnscaledTime;
        public static float time { get { return (float)s_Time; } }
        public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static string version = "1.0";

        /// <summary>Set by the player's --mobile option.</summary>
        public static bool isMobilePlatform { get; set; }

        /// <summary>Reachable unless the setting UNITY_NETWORK is "none".</summary>
        public static NetworkReachability internetReachability
        {
            get
            {
                return Environment.GetEnvironmentVariable("UNITY_NETWORK") == "none"
                    ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed fields that code can assign, whereas Unity's Screen.width and
        /// Screen.height are read-only and report the real display size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public class Logger
    {
        public bool logEnabled = true;
    }

    /// <summary>Logs go to stderr while Debug.unityLogger.logEnabled is on.</summary>
    public static class Debug
    {
        public static readonly Logger unityLogger = new Logger();

        static void Write(string kind, object message)
        {
            if (unityLogger.logEnabled)
            {
                Console.Error.WriteLine(kind + message);
            }
        }

        public static void Log(object message)
        {
            Write(string.Empty, message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(string.Empty, string.Format(format, args));
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write("Error: ", string.Format(format, args));
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Input that the player feeds: mouse button 0 and its position, and touches.</summary>
    public static class Input
    {
        internal static readonly List<Touch> s_Touches = new List<Touch>();
        static bool s_Mouse;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButton(int button)
        {
            // Only button 0 is ever down here; any other button gives false, whereas Unity also
            // reports buttons 1 and 2.
            return button == 0 && s_Mouse;
        }

        public static int touchCount
        {
            get { return s_Touches.Count; }
        }

        public static Touch[] touches
        {
            get { return s_Touches.ToArray(); }
        }

        public static Touch GetTouch(int index)
        {
            return s_Touches[index];
        }

        public static void SetMouse(bool down, Vector2 position)
        {
            s_Mouse = down;
            mousePosition = position;
        }

        /// <summary>Puts a finger down or moves it.</summary>
        public static void SetTouch(int fingerId, Vector2 position)
        {
            int i = s_Touches.FindIndex(t => t.fingerId == fingerId);
            // A finger that is held still keeps the phase Moved, whereas Unity reports Stationary
            // for it.
            var touch = new Touch { fingerId = fingerId, position = position, phase = i < 0 ? TouchPhase.Began : TouchPhase.Moved };
            if (i < 0)
            {
                s_Touches.Add(touch);
            }
            else
            {
                s_Touches[i] = touch;
            }
        }

        public static void ReleaseTouch(int fingerId)
        {
            // The touch is removed at once and never reports an Ended phase, whereas Unity reports
            // Ended for one frame before the touch disappears.
            s_Touches.RemoveAll(t => t.fingerId == fingerId);
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            if (!s_Assets.TryGetValue(path, out asset))
            {
                return null;
            }
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)))
            {
                return (T)(object)go.GetComponent(typeof(T));
            }
            return asset as T;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal string m_Name;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_Frame;
        internal double m_Until;
        internal bool m_Done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            if (completed != null)
            {
                completed(this);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    public class PropertyAttribute : Attribute
    {
    }

    public sealed class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    public sealed class MinAttribute : PropertyAttribute
    {
        public readonly float min;

        public MinAttribute(float min)
        {
            this.min = min;
        }
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    public sealed class HelpURLAttribute : Attribute
    {
        public HelpURLAttribute(string url)
        {
        }
    }

    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
