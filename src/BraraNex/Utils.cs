/*
 * Maps world positions onto a canvas whose origin is at its centre, and turns strings into Base64
 * AES ciphertext and back. WorldToUI projects through a camera to viewport coordinates and scales
 * them by the canvas size from GetUGUISize. GetUGUISize applies the same screen-matching rule as
 * the UI helper. Encrypt and Decrypt derive key and IV the same way, so each reverses the other.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Security.Cryptography;

namespace BraraNex
{
    public class Utils
    {
        public static Vector3 WorldToUI(Camera camera, Vector3 worldObjectPosition, CanvasScaler canvasScaler)
        {
            Vector2 ugui = GetUGUISize(canvasScaler);

            Vector3 v3 = camera.WorldToViewportPoint(worldObjectPosition);

            // Viewport coordinates run 0..1 from the bottom-left, and subtracting half the canvas
            // size centres them. With a 1920x864 canvas, viewport (0.75, 0.5) becomes (480, 0).
            // Depth is dropped.
            Vector3 result = new Vector3(v3.x * ugui.x - ugui.x * 0.5f, v3.y * ugui.y - ugui.y * 0.5f, 0);

            return result;
        }

        public static Vector3 WorldToUI(Transform worldObject, CanvasScaler canvasScaler)
        {
            Vector2 ugui = GetUGUISize(canvasScaler);

            // Relies on Camera.main, so a camera tagged MainCamera must exist in the scene.
            Vector3 v3 = Camera.main.WorldToViewportPoint(worldObject.position);

            Vector3 result = new Vector3(v3.x * ugui.x - ugui.x * 0.5f, v3.y * ugui.y - ugui.y * 0.5f, 0);

            return result;
        }

        public static Vector2 GetUGUISize(CanvasScaler canvasScaler)
        {
            Vector2 value = Vector2.zero;
            value.x = canvasScaler.referenceResolution.x;
            value.y = canvasScaler.referenceResolution.y;

            // Only weights 0 and 1 under MatchWidthOrHeight change the size; other cases keep the
            // reference resolution, and other modes also log an error.
            switch (canvasScaler.screenMatchMode)
            {
                case CanvasScaler.ScreenMatchMode.MatchWidthOrHeight:
                    if (canvasScaler.matchWidthOrHeight == 0.0f)
                    {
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

        public static string Encrypt(string clearText)
        {
            string password = "YOUR_ENCRYPTION_PASSWORD";

            // Encodes as UTF-16 little-endian, which Decrypt must match when turning the decrypted
            // bytes back into a string.
            byte[] bytes = UnicodeEncoding.Unicode.GetBytes(clearText);

            using (Aes aes = Aes.Create())
            {
                Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });

                // Key and IV are consecutive bytes from the same PBKDF2 stream. Decrypt must
                // request them in this same order, or the ciphertext cannot be recovered.
                aes.Key = rfc.GetBytes(32);
                aes.IV = rfc.GetBytes(16);

                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(bytes, 0, bytes.Length);
                        // Closing the CryptoStream writes the final padded block into the
                        // MemoryStream; reading ms before this would lose that block.
                        cs.Close();
                    }

                    clearText = Convert.ToBase64String(ms.ToArray());
                }
            }

            return clearText;
        }

        public static string Decrypt(string cipherText)
        {
            string password = "YOUR_ENCRYPTION_PASSWORD";

            // Restores '+' characters that became spaces, as happens when Base64 text passes
            // through URL form decoding. Malformed input makes FromBase64String throw
            // FormatException.
            cipherText = cipherText.Replace(" ", "+");
            byte[] bytes = Convert.FromBase64String(cipherText);

            using (Aes aes = Aes.Create())
            {
                Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });

                aes.Key = rfc.GetBytes(32);
                aes.IV = rfc.GetBytes(16);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(bytes, 0, bytes.Length);
                        cs.Close();
                    }

                    // A wrong derivation or corrupted data can fail padding checks when the stream
                    // closes, throwing CryptographicException before this line is reached.
                    cipherText = UnicodeEncoding.Unicode.GetString(ms.ToArray());
                }
            }

            return cipherText;
        }
    }
}
