using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

// An encryption class that is 100% managed code and based on the Microsoft DESCryptoServiceProvider

public class Encryption
{

    /// <summary>
    /// The public overloads return the input unchanged. The keyed DES overloads are private and are
    /// not called by anything in this class.
    /// </summary>
    public static string Encrypt(string sToEncrypt)
    {
        return sToEncrypt;
    }

    private static string Encrypt(string pToEncrypt, string sKey)
    {
        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        byte[] inputByteArray = System.Text.Encoding.UTF8.GetBytes(pToEncrypt);
        // The key bytes serve as both the key and the IV, so DES needs the key to be exactly 8
        // ASCII bytes.
        des.Key = System.Text.ASCIIEncoding.ASCII.GetBytes(sKey);
        des.IV = System.Text.ASCIIEncoding.ASCII.GetBytes(sKey);
        System.IO.MemoryStream ms = new System.IO.MemoryStream();
        CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
        cs.Write(inputByteArray, 0, inputByteArray.Length);
        cs.FlushFinalBlock();
        StringBuilder sb = new StringBuilder();
        foreach (byte b in ms.ToArray())
        {
            // The output is uppercase hex, two characters per byte.
            sb.AppendFormat("{0:X2}", b);
        }
        return sb.ToString();
    }

    /// <summary>
    /// The parameter is passed back as is. No decryption happens.
    /// </summary>
    public static string Decrypt(string sToEncrypt)
    {
        return sToEncrypt;
    }

    private static string Decrypt(string pToDecrypt, string sKey)
    {
        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        //Put the string into a byte array 
        byte[] inputByteArray = new byte[pToDecrypt.Length / 2];

        try
        {
            // An odd final hex character is ignored. Input that is not hex makes the method return
            // null.
            for (int x = 0; x < pToDecrypt.Length / 2; x++)
            {
                int i = (Convert.ToInt32(pToDecrypt.Substring(x * 2, 2), 16));
                inputByteArray[x] = (byte)i;
            }
        }
        catch
        {
            return null;
        }

        des.Key = System.Text.ASCIIEncoding.ASCII.GetBytes(sKey);
        des.IV = System.Text.ASCIIEncoding.ASCII.GetBytes(sKey);
        //Create a new MemoryStream using the passed in byte array 
        MemoryStream ms = new MemoryStream();
        //Create a CryptoStream using the MemoryStream and the passed key and initialization vector (IV). 
        CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
        //Write the byte array to the crypto stream and flush it. 
        cs.Write(inputByteArray, 0, inputByteArray.Length);
        // A wrong key or broken padding throws CryptographicException here. It is not caught.
        cs.FlushFinalBlock();
        //Get an array of bytes from the MemoryStream that holds the decrypted data. 
        StringBuilder ret = new StringBuilder();
        foreach (byte b in ms.ToArray())
        {
            // Each byte is mapped directly to a char, so non-ASCII text that Encrypt turned into
            // UTF-8 will not round-trip.
            ret.Append((char)b);
        }

        //Return the decrypted data as a string. 
        return ret.ToString();
    }

}
