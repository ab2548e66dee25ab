using System;
using System.IO;
using System.Security.Cryptography;

namespace DataMan.Utility
{
    /// <summary>
    /// AES helpers with a fixed key and IV. Text is UTF-8 inside and Base64 outside, so
    /// EncryptString and DecryptString only undo each other.
    /// </summary>
    public static class Encrypt
    {
        const string strKey = "KEY_PLACEHOLDER_KEY_PLACEHOLDER_";
        const string strIV = "IV__PLACEHOLDER_";

        //암호화
        public static string EncryptString(string InputText)
        {
            
            // An empty or null input gives an empty byte array, so the result is an empty string.
            // DecryptString maps an empty string back to empty.
            using (AesManaged aesManaged = new AesManaged())
            {
                // The key string must encode to 16, 24 or 32 bytes and the IV string to 16 bytes,
                // or setting them throws.
                aesManaged.Key = System.Text.Encoding.UTF8.GetBytes(strKey);
                aesManaged.IV = System.Text.Encoding.UTF8.GetBytes(strIV);

                return Convert.ToBase64String(EncryptStringToBytes_Aes(InputText, aesManaged.Key, aesManaged.IV));
            }
        }

        // 복호화
        public static string DecryptString(string InputText)
        {
            using (AesManaged aesManaged = new AesManaged())
            {
                //암호화 할때 만든 키를 그대로 입력.
                aesManaged.Key = System.Text.Encoding.UTF8.GetBytes(strKey);
                aesManaged.IV = System.Text.Encoding.UTF8.GetBytes(strIV);

                //base64로 인코딩하기 전의 바이트의 상태로 돌림.
                byte[] cipher = Convert.FromBase64String(InputText);

                return DecryptStringFromBytes_Aes(cipher, aesManaged.Key, aesManaged.IV);
            }
        }

        //암호화 함수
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

            using (AesManaged aes = new AesManaged())
            {
                aes.Key = Key;
                aes.IV = IV;

                // Create an encryptor to perform the stream transform.
                ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                // Create the streams used for encryption.
                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {
                            //Write all data to the stream.
                            swEncrypt.Write(plainText);
                        }

                        // Read only after the writer is disposed. Disposing it closes the
                        // CryptoStream, which writes the final padded block; reading earlier would
                        // lose that block.
                        encrypted = msEncrypt.ToArray();
                    }
                }
            }

            // Return the encrypted bytes from the memory stream.
            return encrypted;
        }
        /// <summary>
        /// A wrong key or corrupted input throws CryptographicException while reading. Invalid
        /// Base64 has already thrown FormatException in DecryptString.
        /// </summary>
        static string DecryptStringFromBytes_Aes(byte[] cipherText, byte[] Key, byte[] IV)
        {
            // Check arguments.   
            if (cipherText == null || cipherText.Length <= 0)
                return "";
            if (Key == null || Key.Length <= 0)
                return "";
            if (IV == null || IV.Length <= 0)
                return "";
            // Declare the string used to hold
            // the decrypted text.

            string plaintext = null;

            // Create an AesManaged object   
            // with the specified key and IV.

            using (AesManaged aes = new AesManaged())
            {
                aes.Key = Key;
                aes.IV = IV;

                // Create a decrytor to perform the stream transform.
                ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                // Create the streams used for decryption.   
                using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        // StreamReader detects a BOM and otherwise reads UTF-8, which matches the
                        // StreamWriter default used when encrypting.
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            // Read the decrypted bytes from the decrypting stream
                            // and place them in a string.
                            plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
            return plaintext;
        }        
    }
}
