/*
 * Converts strings to and from Base64 text of AES ciphertext, using ECB mode, PKCS7 padding and a
 * key taken from the UTF-8 bytes of a fixed string. GetEncryptedString also swaps every '/' for
 * '#', so its output never contains '/'. Decrypt reads plain Base64.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public class DataEncryptor : MonoBehaviour {

	public static string GetEncryptedString(string toEncrypt)
    {
        return Encrypt(toEncrypt).Replace('/', '#');
    }

    public static string Encrypt(string toEncrypt)
    {
        try
        {
            // Rijndael accepts only 16, 24 or 32 key bytes. Any other length makes setting Key
            // throw a CryptographicException, which is not caught here.
            byte[] keyArray = Encoding.UTF8.GetBytes("YOUR_32_BYTE_ENCRYPTION_KEY_HERE");
            byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);
            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;
            ICryptoTransform cTransform = rDel.CreateEncryptor();
            // ECB has no IV, so equal inputs always give equal output. For example, 5 bytes pad to
            // one 16-byte block, which is 24 Base64 characters.
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);

        }
        catch (FormatException e)
        {
            // Only FormatException is caught, and the input comes back unchanged.
            Debug.Log(e.StackTrace);
            return toEncrypt;
        }
    }

    public static string Decrypt(string toDecrypt)
    {
        try
        {
            byte[] keyArray = Encoding.UTF8.GetBytes("YOUR_32_BYTE_ENCRYPTION_KEY_HERE");
            // Invalid Base64 throws a FormatException here, so the input is returned as it was.
            byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);
            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;
            ICryptoTransform cTransform = rDel.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Encoding.UTF8.GetString(resultArray);

        }
        catch (FormatException e)
        {
            Debug.Log(e.StackTrace);
            return toDecrypt;
        }
    }
}
