/*
 * Keeps a set of account strings in Unity PlayerPrefs, with each field encrypted on its own.
 * CryptUtility turns text into Base64 of AES-128 ECB ciphertext with zero padding, and back again,
 * using one fixed key. AccountData holds a NorvelinAccountPrefs record in memory. Each Save call
 * encrypts one field into that record and rewrites the whole record as JSON under a single key,
 * and each property getter decrypts its field on demand. The record is read once in the
 * constructor, and an empty record takes its place whenever the stored JSON is missing or cannot
 * be parsed.
 */
using System;
using UnityEngine;

namespace com.garnorex.auth
{
    public static class CryptUtility
    { 
        /// <summary>
        /// Encrypts the UTF-8 bytes and returns them as Base64. With Zeros padding, "hello" (5
        /// bytes) becomes one 16-byte block, which gives 24 Base64 characters. When CyptOff is set,
        /// the text is returned unchanged.
        /// </summary>
        public static string Encyript(string text)
        {
                if(CyptOff)
                    return text;
            string result;
            using (var ms = new System.IO.MemoryStream())
            {
                using (var des = new System.Security.Cryptography.CryptoStream(ms,
                    CreateAesSetting().CreateEncryptor(),
                    System.Security.Cryptography.CryptoStreamMode.Write))
                {
                    var bytes = System.Text.Encoding.UTF8.GetBytes(text);
                    des.Write(bytes, 0, bytes.Length);
                    // FlushFinalBlock must run before ms.ToArray. Otherwise the last padded block
                    // is still held inside the CryptoStream and the output comes out short.
                    des.FlushFinalBlock();

                    result = System.Convert.ToBase64String(ms.ToArray()).TrimEnd(new char[] { '\0' });
                }
            }

            return result;
        }

        /// <summary>
        /// Reverses Encyript. cryptText must be valid Base64 or FromBase64String throws, and any
        /// exception passes up to the caller.
        /// </summary>
        public static string Decrypt(string cryptText)
        {
            if (CyptOff)
                return cryptText;

            var source = System.Convert.FromBase64String(cryptText);
            // Ciphertext length is a multiple of 16 and never less than the plaintext length, so a
            // buffer the size of the source is big enough for the decrypted bytes.
            var bytes = new byte[source.Length];

            string result;
            using (var ms = new System.IO.MemoryStream(source))
            {
                using (var des = new System.Security.Cryptography.CryptoStream(ms,
                CreateAesSetting().CreateDecryptor(),
                System.Security.Cryptography.CryptoStreamMode.Read))
                {
                    des.Read(bytes, 0, bytes.Length);

                    // Zeros padding leaves trailing zero bytes. The 16-byte block for "hello"
                    // decodes to "hello" plus 11 NULs, and TrimEnd removes them. A plaintext that
                    // itself ends in NUL characters loses them here as well.
                    result = System.Text.Encoding.UTF8.GetString(bytes).TrimEnd(new char[] { '\0' });
                }
            }

            return result;
        }

            private const string defaultKey = "YOUR_16_BYTE_KEY";
        /// <summary>
        /// When true, both methods pass text through unchanged, so stored values must be read back
        /// with the same setting they were written with.
        /// </summary>
        private static bool CyptOff = false;


        /// <summary>
        /// 暗号化に使用するAesオブジェクトを生成する
        /// </summary>
        private static System.Security.Cryptography.RijndaelManaged CreateAesSetting()
        {
            // A new instance is made on each call, so Encyript and Decrypt share no cipher state.
            // ECB uses no IV, so the key alone makes the two directions match.
            var aes = new System.Security.Cryptography.RijndaelManaged();
            aes.BlockSize = 128;
            aes.KeySize = 128;
            aes.Padding = System.Security.Cryptography.PaddingMode.Zeros;
            aes.Mode = System.Security.Cryptography.CipherMode.ECB;
            //暗号化、複合化に使用するキーを設定
            //16byteを指定する必要あり
            aes.Key = System.Text.Encoding.UTF8.GetBytes(defaultKey);
            return aes;
        }
    }

    /// <summary>
    /// Serialized record. JsonUtility writes its public fields, each holding ciphertext from
    /// CryptUtility.Encyript, or nothing when unset.
    /// </summary>
    public class NorvelinAccountPrefs
    {
        public string m_sNorvelinUserName;
        public string m_sNorvelinPassword;
        public string m_sWechatOpenID;
        public string m_sWechatNickname;
    }

    /// <summary>
    /// 小Y账户信息
    /// </summary>
    public class AccountData
    {
        /// <summary>
        /// 存储使用的Key
        /// </summary>
        private const string PREFS_KEY = "NorvelinAccountPrefs";
        
        /// <summary>
        /// Prefs数据
        /// </summary>
        private NorvelinAccountPrefs m_AccountPrefs;

        /// <summary>
        /// If neither a user name nor a WeChat open ID was stored, the loaded record is replaced
        /// with an empty one. A saved password or nickname on its own is therefore not kept in
        /// memory.
        /// </summary>
        public AccountData()
        {
            ReadAccountData();
            if (string.IsNullOrEmpty(NorvelinUserName) && string.IsNullOrEmpty(WechatOpenID))
            {
                ResetAccountData();
            }
        }

        /// <summary>
        /// 用户名
        /// </summary>
        public string NorvelinUserName
        {
            get
            {
                // Unset fields return empty without calling Decrypt, because Base64 decoding of
                // null or empty input would not yield a usable value.
                if (string.IsNullOrEmpty(m_AccountPrefs.m_sNorvelinUserName))
                {
                    return string.Empty;
                }
                return CryptUtility.Decrypt(m_AccountPrefs.m_sNorvelinUserName);
            }
        }

        /// <summary>
        /// 密码
        /// </summary>
        public string NorvelinPassword
        {
            get
            {
                // Follows the same pattern as NorvelinUserName: an empty stored value
                // short-circuits, and otherwise the stored ciphertext is decrypted on every
                // access.
                if (string.IsNullOrEmpty(m_AccountPrefs.m_sNorvelinPassword))
                {
                    return string.Empty;
                }
                return CryptUtility.Decrypt(m_AccountPrefs.m_sNorvelinPassword);
            }
        }
        /// <summary>
        /// 微信openID
        /// </summary>
        public string WechatOpenID
        {
            get
            {
                if (string.IsNullOrEmpty(m_AccountPrefs.m_sWechatOpenID))
                {
                    return string.Empty;
                }
                return CryptUtility.Decrypt(m_AccountPrefs.m_sWechatOpenID);
            }
        }
        /// <summary>
        /// 微信昵称
        /// </summary>
        public string WechatNickname
        {
            get
            {
                if (string.IsNullOrEmpty(m_AccountPrefs.m_sWechatNickname))
                {
                    return string.Empty;
                }
                return CryptUtility.Decrypt(m_AccountPrefs.m_sWechatNickname);
            }
        }

        /// <summary>
        /// 保存用户名
        /// </summary>
        public void SaveNorvelinUserName(string _userName)
        {
            // Only the in-memory field changes here. WriteAccountData then persists every field,
            // including the ones set by the other Save methods.
            m_AccountPrefs.m_sNorvelinUserName = CryptUtility.Encyript(_userName);
            WriteAccountData();
        }

        /// <summary>
        /// 保存密码
        /// </summary>
        public void SaveNorvelinPassword(string _password)
        {
            m_AccountPrefs.m_sNorvelinPassword = CryptUtility.Encyript(_password);
            WriteAccountData();
        }
        /// <summary>
        /// 保存微信openID
        /// </summary>
        public void SaveWechatOpenID(string _openID)
        {
            m_AccountPrefs.m_sWechatOpenID = CryptUtility.Encyript(_openID);
            WriteAccountData();
        }

        /// <summary>
        /// 保存微信昵称
        /// </summary>
        public void SaveWechatNickname(string _nickname)
        {
            m_AccountPrefs.m_sWechatNickname = CryptUtility.Encyript(_nickname);
            WriteAccountData();
        }

        /// <summary>
        /// 存储账户信息
        /// </summary>
        private void WriteAccountData()
        {
            // If JSON serialization throws, the method returns without touching PlayerPrefs, so
            // the previously saved record stays in place.
            string jsonStr = string.Empty;
            try
            {
                jsonStr = JsonUtility.ToJson(m_AccountPrefs);
            }
            catch (Exception)
            {
                return;
            }
            PlayerPrefs.SetString(PREFS_KEY, jsonStr);
            // Flushes the stored value to disk right away rather than waiting for application
            // quit.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// 重置账户信息
        /// </summary>
        public void ResetAccountData()
        {
            // Affects memory only. The stored PlayerPrefs entry stays unchanged until
            // WriteAccountData runs, as it does in CleanLocalAccountData.
            m_AccountPrefs = new NorvelinAccountPrefs();
        }

        /// <summary>
        /// 清除本地账户信息
        /// </summary>
        public void CleanLocalAccountData()
        {
            ResetAccountData();
            // Writes the empty record's JSON instead of deleting the key, so ReadAccountData later
            // finds the key and loads empty fields.
            WriteAccountData();
        }

        /// <summary>
        /// 读取账户信息
        /// </summary>
        public void ReadAccountData()
        {
            // Resets first so that each early return below leaves an empty record rather than null
            // or stale data.
            ResetAccountData();

            string jsonStr = string.Empty;

            if (PlayerPrefs.HasKey(PREFS_KEY))
            {
                jsonStr = PlayerPrefs.GetString(PREFS_KEY);
            }
            else
            {
                return;
            }

            NorvelinAccountPrefs pref = null;

            try
            {
                pref = JsonUtility.FromJson<NorvelinAccountPrefs>(jsonStr);
            }
            catch (Exception)
            {
                return;
            }

            // Guards against FromJson yielding null; in that case the empty record from the reset
            // stays in place.
            if (pref != null)
            {
                m_AccountPrefs = pref;
            }
        }
    }
}
