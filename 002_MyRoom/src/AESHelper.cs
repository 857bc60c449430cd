/*
 * Encrypts and decrypts text with AES (Rijndael, 128-bit blocks) in ECB mode, using the static key
 * and carrying ciphertext as Base64. The two methods share only the key field and keep no other
 * state.
 */
using UnityEngine;
using System.Security;
using System.Security.AccessControl;
using System;
using System.Text;
using System.Security.Cryptography;

public class AESHelper : MonoBehaviour {

    /// <summary>
    /// Both methods read this as UTF-8 bytes; Rijndael takes only 16-, 24- or 32-byte keys, and any
    /// other length makes setting Key throw.
    /// </summary>
    static string key = "YOUR_32_CHARACTER_AES_KEY_HERE__";
 
    public static string Encrypt(string toEncrypt){
        ICryptoTransform cTransform;

        //keys
        byte[] keyArray = Encoding.UTF8.GetBytes(key);

        //Content
        byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);
        RijndaelManaged rDel = new RijndaelManaged();
        rDel.BlockSize = 128;
        rDel.Key = keyArray;

        //Mode of encyrption
        rDel.Mode = CipherMode.ECB;
        cTransform = rDel.CreateEncryptor();

        // ECB uses no IV, so the same text and key always give the same output; default PKCS7
        // padding grows 5 bytes to 16, and 16 bytes to 32.
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray,0,toEncryptArray.Length);
        cTransform.Dispose();
        rDel.Clear();

        return Convert.ToBase64String(resultArray, 0, resultArray.Length);


    }

    public static string Decrypt(string toDecrypt){
        // Replies come encrypted with the key's first 16 bytes, not the 32 that Encrypt uses.
        byte[] keyArray = Encoding.UTF8.GetBytes(key.Substring(0,16));

        // Throws FormatException on input that is not valid Base64; bad padding after decryption
        // makes TransformFinalBlock throw CryptographicException.
        byte[] toDecryptArray = Convert.FromBase64String(toDecrypt);
        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;

        ICryptoTransform cTransform = rDel.CreateDecryptor();

        byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray,0,toDecryptArray.Length);
        cTransform.Dispose();
        rDel.Clear();

        return Encoding.UTF8.GetString(resultArray);

    }
}
