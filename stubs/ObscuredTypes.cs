// Stand-in for CodeStage.AntiCheat.ObscuredTypes (Anti-Cheat Toolkit, an asset-store package not
// available here): ObscuredInt/ObscuredBool as plain values and ObscuredPrefs stored through
// UnityEngine.PlayerPrefs (bools as ints 0/1 under the same key). No encryption.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>An int kept as is; it converts both ways, so comparisons are plain int ones.</summary>
    [Serializable]
    public struct ObscuredInt
    {
        int m_Value;

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt { m_Value = value };
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.m_Value;
        }

        public override string ToString()
        {
            return m_Value.ToString();
        }
    }

    [Serializable]
    public struct ObscuredBool
    {
        bool m_Value;

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool { m_Value = value };
        }

        public static implicit operator bool(ObscuredBool value)
        {
            return value.m_Value;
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
