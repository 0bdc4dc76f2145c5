/*
 * Hashes a string's UTF-8 bytes with MD5 and returns the digest as hex.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// MD5加密类，得到32位小写十六进制串
/// </summary>
public sealed class MD5Encrypt
{
    public static string Encrypt(string myString)
    {
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] result = System.Text.Encoding.UTF8.GetBytes(myString);
        byte[] output = md5.ComputeHash(result);
        StringBuilder s = new StringBuilder();
        for (int i = 0; i < output.Length; i++)
        {
            // "x2" gives two lowercase hex digits per byte, so the 16-byte hash becomes 32
            // characters.
            s.Append(output[i].ToString("x2"));
        }
        return s.ToString();
    }
}
