// Stand-in for CodeStage.AntiCheat.ObscuredTypes (Anti-Cheat Toolkit, an asset-store package not
// available here): ObscuredInt/ObscuredBool as plain values and ObscuredPrefs stored through
// UnityEngine.PlayerPrefs (bools as ints 0/1 under the same key). No encryption.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        int m_Value;

        public ObscuredInt(int value)
        {
            m_Value = value;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.m_Value;
        }

        public static bool operator ==(ObscuredInt a, ObscuredInt b)
        {
            return a.m_Value == b.m_Value;
        }

        public static bool operator !=(ObscuredInt a, ObscuredInt b)
        {
            return a.m_Value != b.m_Value;
        }

        public bool Equals(ObscuredInt other)
        {
            return m_Value == other.m_Value;
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredInt o && Equals(o) || obj is int i && m_Value == i;
        }

        public override int GetHashCode()
        {
            return m_Value.GetHashCode();
        }

        public override string ToString()
        {
            return m_Value.ToString();
        }
    }

    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        bool m_Value;

        public ObscuredBool(bool value)
        {
            m_Value = value;
        }

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool(value);
        }

        public static implicit operator bool(ObscuredBool value)
        {
            return value.m_Value;
        }

        public static bool operator ==(ObscuredBool a, ObscuredBool b)
        {
            return a.m_Value == b.m_Value;
        }

        public static bool operator !=(ObscuredBool a, ObscuredBool b)
        {
            return a.m_Value != b.m_Value;
        }

        public bool Equals(ObscuredBool other)
        {
            return m_Value == other.m_Value;
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredBool o && Equals(o) || obj is bool b && m_Value == b;
        }

        public override int GetHashCode()
        {
            return m_Value.GetHashCode();
        }

        public override string ToString()
        {
            return m_Value.ToString();
        }
    }

    public static class ObscuredPrefs
    {
        public static int GetInt(string key, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        }

        public static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
