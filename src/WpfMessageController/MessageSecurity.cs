/*
 * Converts text to Base64 of Rijndael ciphertext and back. The 32-byte key and 16-byte IV are
 * fixed in fields, so any instance can decrypt what another instance encrypted.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace WpfMessageController
{
    public class MessageSecurity
    {
        private byte[] _key = Encoding.ASCII.GetBytes("WpfMessageScrambleKey-0123456789");
        private byte[] _iv = Encoding.ASCII.GetBytes("WpfMessage-IV-16");

        public string EncryptText(string text)
        {
            using (RijndaelManaged rijndael = new RijndaelManaged())
            using (ICryptoTransform encryptor = rijndael.CreateEncryptor(_key, _iv))
            {
                byte[] plainBytes = Encoding.UTF8.GetBytes(text);
                // The UTF-8 bytes are padded up to whole 16-byte blocks. For example, the
                // 52-character test sample becomes 64 bytes, which is 88 Base64 characters.
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length));
            }
        }

        public string DecryptText(string scrambledText)
        {
            using (RijndaelManaged rijndael = new RijndaelManaged())
            using (ICryptoTransform decryptor = rijndael.CreateDecryptor(_key, _iv))
            {
                byte[] scrambledBytes = Convert.FromBase64String(scrambledText);
                // Input that is not Base64 throws FormatException here before any decryption.
                // Base64 whose decrypted padding does not check out throws CryptographicException
                // from TransformFinalBlock.
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(scrambledBytes, 0, scrambledBytes.Length));
            }
        }
    }
}
