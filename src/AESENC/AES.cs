/*
 * Provides AES encryption with a 256-bit key, 128-bit blocks, CBC mode and PKCS7 padding, over
 * byte arrays and over strings. The string overloads wrap the byte ones. Encrypting turns UTF-8
 * text into Base64 ciphertext, and decrypting reverses the Base64 and then the UTF-8. Every call
 * builds a new cipher object, so calls share no state.
 */
using System;
using UnityEngine;

namespace AESENC{
	public static class AES
	{

		public static byte[] AESEncrypt256(byte[] Input, string key)
		{
			var aes = new System.Security.Cryptography.RijndaelManaged {KeySize = 256, BlockSize = 128, Mode=System.Security.Cryptography.CipherMode.CBC, Padding = System.Security.Cryptography.PaddingMode.PKCS7};
            // The key's UTF-8 bytes are used directly as the key, so their length must be one the
            // cipher accepts; 32 bytes matches KeySize 256.
            aes.Key = System.Text.Encoding.UTF8.GetBytes(key);
            // Decryption sets this same fixed IV, which is what lets it undo this output. It also
            // means the same input and key always give the same ciphertext.
            aes.IV = new byte[16];
            var encrypt = aes.CreateEncryptor(aes.Key, aes.IV);
            byte[] encryptArr;

            using (var mStream = new System.IO.MemoryStream())
            {
                using (var ctStream = new System.Security.Cryptography.CryptoStream(mStream, encrypt, System.Security.Cryptography.CryptoStreamMode.Write))
                {
                    ctStream.Write(Input, 0, Input.Length);
                }
                encryptArr = mStream.ToArray();
            }

            return encryptArr;
		}

		public static string AESEncrypt256(string Input, string key)
		{
            var encrypt = AESEncrypt256(System.Text.Encoding.UTF8.GetBytes(Input), key);
            return Convert.ToBase64String(encrypt);
		}

        public static byte[] AESDecrypt256(byte[] Input, string key)
        {
            var aes = new System.Security.Cryptography.RijndaelManaged { KeySize = 256, BlockSize = 128, Mode = System.Security.Cryptography.CipherMode.CBC, Padding = System.Security.Cryptography.PaddingMode.PKCS7 };
            aes.Key = System.Text.Encoding.UTF8.GetBytes(key);
            aes.IV = new byte[16];
            var decrypt = aes.CreateDecryptor();
            byte[] decryptArr = null;

            using (var mStream = new System.IO.MemoryStream())
            {
                using (var ctStream = new System.Security.Cryptography.CryptoStream(mStream, decrypt, System.Security.Cryptography.CryptoStreamMode.Write))
                {
                    ctStream.Write(Input, 0, Input.Length);
                }
                // A wrong key or damaged input usually fails the padding check here as the stream
                // closes, and throws instead of returning.
                decryptArr = mStream.ToArray();
            }

            return decryptArr;
           
        }

        public static string AESDecrypt256(string Input, string key)
        {
            var decrypt = AESDecrypt256(Convert.FromBase64String(Input), key);
            return System.Text.Encoding.UTF8.GetString(decrypt);
        }
    }

}
