/*
 * Wraps Unity's PlayerPrefs so keys are stored under their Cipher.md5 form and, once SetSecretKey
 * has set a cipher, values are stored encoded. Integers and floats are stored as their text
 * through the string path, so all typed values share one encoding. The cipher is shared static
 * state, so SetSecretKey must run before any call whose value should be encoded, and values must
 * be read with the same cipher setting they were written with.
 */
using UnityEngine;
using System;

namespace Midelia
{
    public class SPlayerPrefs
    {
        /// <summary>
        /// Null means values are read and written as plain text.
        /// </summary>
        private static Cipher m_cipher = null;

        /// <summary>
        /// Only this class could set this, and it stays false here, so keys always pass through
        /// Cipher.md5.
        /// </summary>
        static bool bypass = false;

        public SPlayerPrefs()
        {
        }

        /// <summary>
        /// Use this if you want to secure data that are stored encrypted
        /// </summary>
        /// <param name="secretkey">Secret key</param>
        /// <param name="iv">Initialization Vector</param>
        public static void SetSecretKey(string secretkey, string iv)
        {
            // A null key clears any earlier cipher, so later calls use plain text, while values
            // already written encoded stay encoded.
            if (secretkey != null)
                m_cipher = new Cipher(secretkey, iv);
            else
            {
                Debug.LogWarning("Secret Key not set!");
                m_cipher = null;
            }
        }

        #region HasKey
        public static bool HasKey(string key)
        {
            // Uses the same key transform as the writes, so a key written here is found only
            // through this class.
            string lkey = bypass ? key : Cipher.md5(key);
            return PlayerPrefs.HasKey(lkey);
        }
        #endregion

        #region GetString, SetString
        public static string GetString(string key, string defaultvalue = "")
        {
            string lkey = bypass ? key : Cipher.md5(key);
            // Checked first so a missing key returns the default without calling decodeString.
            if (PlayerPrefs.HasKey(lkey))
            {
                if (m_cipher != null)
                    return m_cipher.decodeString(PlayerPrefs.GetString(lkey));
                return PlayerPrefs.GetString(lkey);
            }
            return defaultvalue;
        }

        public static void SetString(string key, string value)
        {
            if (m_cipher != null)
            {
                string lkey = bypass ? key : Cipher.md5(key);
                PlayerPrefs.SetString(lkey, m_cipher.encodeString(value));
            }
            else
            {
                string lkey = bypass ? key : Cipher.md5(key);
                PlayerPrefs.SetString(lkey, value);
            }
        }
        #endregion

        #region GetInt, SetInt
        public static int GetInt(string key, int defaultvalue = 0)
        {
            String svalue = GetString(key, String.Empty);
            int ivalue;
            // A missing key comes back as an empty string, which fails to parse, as does any
            // non-integer text, and both give the default; stored "42" returns 42.
            if (int.TryParse(svalue, out ivalue))
                return ivalue;
            return defaultvalue;
        }

        public static void SetInt(String key, int value)
        {
            SetString(key, value.ToString());
        }
        #endregion

        #region GetFloat, SetFloat
        public static float GetFloat(string key, float defaultvalue = 0f)
        {
            String svalue = GetString(key, String.Empty);
            float ivalue;
            // Same rule as GetInt: missing or unparsable text gives the default.
            if (float.TryParse(svalue, out ivalue))
                return ivalue;
            return defaultvalue;
        }

        public static void SetFloat(string key, float value)
        {
            SetString(key, value.ToString());
        }
        #endregion

        #region DeleteKey, DeleteAll
        public static void DeleteKey(string key)
        {
            string lkey = bypass ? key : Cipher.md5(key);
            PlayerPrefs.DeleteKey(lkey);
        }

        public static void DeleteAll()
        {
            // Clears every PlayerPrefs entry, including ones not written through this class, and
            // does not transform any key the way DeleteKey does.
            PlayerPrefs.DeleteAll();
        }
        #endregion

        #region Save
        public static void Save()
        {
            PlayerPrefs.Save();
        }
        #endregion
    }
}
