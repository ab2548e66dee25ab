/*
 * Encrypts strings with AES into Base64 and decrypts them back, using the fixed key and IV
 * constants. The public methods turn the constants into UTF-8 bytes and call the private stream
 * helpers. Any exception, such as a key of invalid length, bad Base64 or a wrong padding, makes
 * them return an empty string. Because the key and IV never change, equal inputs always produce
 * equal ciphertexts.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace DataMan.Utility
{
    public static class Encrypt
    {
        private const string strKey = "REPLACE_WITH_32_BYTE_SECRET_KEY_";
        private const string strIV = "REPLACE_16B_IV__";

        public static string EncryptString(string InputText)
        {
            try
            {
                using (AesManaged aesAlg = new AesManaged())
                {
                    // AES accepts only 16, 24 or 32 byte keys and a 16 byte IV, so the UTF-8
                    // length of the constants must match those sizes or the setter throws.
                    aesAlg.Key = Encoding.UTF8.GetBytes(strKey);
                    aesAlg.IV = Encoding.UTF8.GetBytes(strIV);
                    return Convert.ToBase64String(EncryptStringToBytes_Aes(InputText, aesAlg.Key, aesAlg.IV));
                }
            }
            catch
            {
                return "";
            }
        }

        public static string DecryptString(string InputText)
        {
            try
            {
                using (AesManaged aesAlg = new AesManaged())
                {
                    aesAlg.Key = Encoding.UTF8.GetBytes(strKey);
                    aesAlg.IV = Encoding.UTF8.GetBytes(strIV);
                    // Malformed Base64 throws FormatException here, which the catch below turns
                    // into an empty string.
                    byte[] EncryptedText = Convert.FromBase64String(InputText);
                    return DecryptStringFromBytes_Aes(EncryptedText, aesAlg.Key, aesAlg.IV);
                }
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Null or empty text gives an empty array, so EncryptString("") returns "", and
        /// DecryptString("") returns "" again.
        /// </summary>
        private static byte[] EncryptStringToBytes_Aes(string plainText, byte[] Key, byte[] IV)
        {
            // Check arguments.
            if (plainText == null || plainText.Length <= 0)
                return new byte[0];
            if (Key == null || Key.Length <= 0)
                return new byte[0];
            if (IV == null || IV.Length <= 0)
                return new byte[0];
            byte[] encrypted;
            // Create an AesManaged object
            // with the specified key and IV.
            using (AesManaged aesAlg = new AesManaged())
            {
                aesAlg.Key = Key;
                aesAlg.IV = IV;

                // Create an encryptor to perform the stream transform.
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for encryption.
                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    // AesManaged defaults to CBC mode with PKCS7 padding, so the output length is
                    // the UTF-8 text length rounded up to the next 16 byte block.
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {
                             swEncrypt.Write(plainText);
                        }
                        // ToArray runs after the StreamWriter is disposed, which also disposes the
                        // CryptoStream and writes the final padded block. Reading the array
                        // earlier would miss that block.
                        encrypted = msEncrypt.ToArray();
                    }
                }
            }
            return encrypted;
        }

        private static string DecryptStringFromBytes_Aes(byte[] cipherText, byte[] Key, byte[] IV)
        {
            // Check arguments.
            if (cipherText == null || cipherText.Length <= 0)
                return "";
            if (Key == null || Key.Length <= 0)
                return "";
            if (IV == null || IV.Length <= 0)
                return "";
            string plainText = null;

            // Create an AesManaged object
            // with the specified key and IV.
            using (AesManaged aesAlg = new AesManaged())
            {
                aesAlg.Key = Key;
                aesAlg.IV = IV;

                // Create a decrytor to perform the stream transform.
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for decryption.
                using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {

                            // Read the decrypted bytes from the decrypting stream
                            // and place them in a string.
                            plainText = srDecrypt.ReadToEnd();
                        }
                    }
                }

            }

            // Removes any NUL characters from the decrypted text.
            if (plainText != null)
                return plainText.Replace("\0", "");
            return plainText;
        }
    }
}
