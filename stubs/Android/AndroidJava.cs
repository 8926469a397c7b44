// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass (Unity's engine and the Android
// runtime are not available here): the only Java class reached is UnityPlayer, whose static
// currentActivity is the activity stand-in (AndroidActivity).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public virtual void Call(string methodName, params object[] args)
        {
            throw new InvalidOperationException("java.lang.NoSuchMethodError: " + methodName);
        }

        public virtual T Call<T>(string methodName, params object[] args)
        {
            throw new InvalidOperationException("java.lang.NoSuchMethodError: " + methodName);
        }

        public virtual T GetStatic<T>(string fieldName)
        {
            throw new InvalidOperationException("java.lang.NoSuchFieldError: " + fieldName);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string m_ClassName;

        public AndroidJavaClass(string className)
        {
            m_ClassName = className;
        }

        public override T GetStatic<T>(string fieldName)
        {
            if (m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return (T)(object)AndroidActivity.current;
            }
            return base.GetStatic<T>(fieldName);
        }
    }
}
