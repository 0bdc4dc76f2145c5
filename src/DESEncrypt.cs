/*
 * Encrypts and decrypts strings with DES in ECB mode under one of two static keys: Encrypt and
 * Decrypt use key, while GangsdkEncrypt and GangsdkDecrypt use gangsdkKey. Each method takes an
 * 8-byte key from the first 8 characters of its key string. It then runs the data through a
 * CryptoStream that writes into a MemoryStream, converting between UTF-8 text and Base64. Text
 * encrypted by one pair only decrypts with that same pair.
 */
using System.IO;
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// DES加密后类
/// </summary>
public sealed class DESEncrypt
{
    /// <summary>
    /// Only the first 8 characters are used. Substring throws if there are fewer, and non-ASCII
    /// characters would give more than the 8 bytes DES needs.
    /// </summary>
    private static string key = "DES_KEY_PLACEHOLDER";

    private static string gangsdkKey = "GANGSDK_KEY_PLACEHOLDER";

    /// <summary>
    /// 加密
    /// </summary>
    /// <param name="encryptString">要加密的字符串</param>
    /// <returns></returns>
    public static string Encrypt(string encryptString)
    {
        byte[] rgbKey = Encoding.UTF8.GetBytes(key.Substring(0,8));
        // ECB mode does not use an IV, so these bytes do not affect the output.
        byte[] rgbIV = rgbKey;
        byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
        DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider
        {
            Mode = CipherMode.ECB
        };
        using (MemoryStream mStream = new MemoryStream())
        {
            using (CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write))
            {
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                // FlushFinalBlock pads and writes the last block before the buffer is read. With
                // the default PKCS7 padding, a 5-byte input gives 8 bytes (12 Base64 characters)
                // and an 8-byte input gives 16.
                cStream.FlushFinalBlock();
                return Convert.ToBase64String(mStream.ToArray());
            }
        }
    }

    public static string GangsdkEncrypt(string encryptString)
    {
        // Same pipeline as Encrypt, keyed from gangsdkKey instead.
        byte[] rgbKey = Encoding.UTF8.GetBytes(gangsdkKey.Substring(0, 8));
        byte[] rgbIV = rgbKey;
        byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
        DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider
        {
            Mode = CipherMode.ECB
        };
        using (MemoryStream mStream = new MemoryStream())
        {
            using (CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write))
            {
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                cStream.FlushFinalBlock();
                return Convert.ToBase64String(mStream.ToArray());
            }
        }
    }
    /// <summary>
    /// DES解密
    /// </summary>
    /// <param name="decryptString">要解密的字符串</param>
    /// <returns></returns>
    public static string Decrypt(string decryptString)
    {
        byte[] rgbKey = Encoding.UTF8.GetBytes(key.Substring(0, 8));
        byte[] rgbIV = rgbKey;
        // Input must be Base64 of whole 8-byte blocks. Bad Base64 throws FormatException, and a
        // wrong key usually throws CryptographicException at FlushFinalBlock.
        byte[] inputByteArray = Convert.FromBase64String(decryptString);
        DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider
        {
            Mode = CipherMode.ECB
        };
        using (MemoryStream mStream = new MemoryStream())
        {
            using (CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write))
            {
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                cStream.FlushFinalBlock();
                // The bytes are read back as UTF-8, matching Encrypt, so Decrypt(Encrypt(s))
                // returns s.
                return Encoding.UTF8.GetString(mStream.ToArray());
            }
        }
    }

    public static string GangsdkDecrypt(string decryptString)
    {
        // Same pipeline as Decrypt, keyed from gangsdkKey, so it only reverses GangsdkEncrypt.
        byte[] rgbKey = Encoding.UTF8.GetBytes(gangsdkKey.Substring(0, 8));
        byte[] rgbIV = rgbKey;
        byte[] inputByteArray = Convert.FromBase64String(decryptString);
        DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider
        {
            Mode = CipherMode.ECB
        };
        using (MemoryStream mStream = new MemoryStream())
        {
            using (CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write))
            {
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                cStream.FlushFinalBlock();
                return Encoding.UTF8.GetString(mStream.ToArray());
            }
        }
    }
}
