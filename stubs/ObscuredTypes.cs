// Stand-in for CodeStage.AntiCheat.ObscuredTypes (Anti-Cheat Toolkit, an asset-store package not
// available here): ObscuredInt/ObscuredBool as plain values and ObscuredPrefs stored through
// UnityEngine.PlayerPrefs under the same keys, each value obscured: its type and text XORed with
// the stand-in's own fixed mask, then base64. A stored value that doesn't come back as a value of
// its type (one written by hand, say) reads as the default.
using System;
using System.Globalization;
using System.Text;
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
        static readonly byte[] Mask = Encoding.UTF8.GetBytes("ObscuredPrefs stand-in");

        static byte[] Masked(byte[] bytes)
        {
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] ^= Mask[i % Mask.Length];
            }
            return bytes;
        }

        static void Write(string key, char type, string value)
        {
            PlayerPrefs.SetString(key, Convert.ToBase64String(Masked(Encoding.UTF8.GetBytes(type + value))));
        }

        /// <summary>The stored text if it was stored as that type, else null.</summary>
        static string Read(string key, char type)
        {
            try
            {
                string text = Encoding.UTF8.GetString(Masked(Convert.FromBase64String(PlayerPrefs.GetString(key, string.Empty))));
                return text.Length > 0 && text[0] == type ? text.Substring(1) : null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return int.TryParse(Read(key, 'i'), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Write(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            bool value;
            return bool.TryParse(Read(key, 'b'), out value) ? value : defaultValue;
        }

        public static void SetBool(string key, bool value)
        {
            Write(key, 'b', value.ToString());
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Read(key, 's') ?? defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Write(key, 's', value);
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
