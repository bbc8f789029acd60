using System;
using System.Security.Cryptography;
using System.Text;

namespace Daldevel.Utils
{
    /// <summary>
    /// Hashes and encryptions kept for compatibility with other readers, not for strength.
    /// </summary>
    public static class UnsafeEncryptionUtils
    {
        public static string CreateSHAHash(string value)
            => Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(value ?? string.Empty)));

        /// <summary>
        /// Encrypts as OpenSSL's "enc -aes-256-cbc" and GibberishAES do: "Salted__", an 8-byte salt
        /// and the AES-256-CBC cipher text, Base64; key and IV drawn from the password and salt by
        /// MD5 (EVP_BytesToKey, one round).
        /// </summary>
        public static string GibberishAesEncrypt(string data, string password)
        {
            var salt = RandomNumberGenerator.GetBytes(8);
            var passwordBytes = Encoding.UTF8.GetBytes(password ?? string.Empty);
            var keyAndIv = new byte[48];
            var block = new byte[0];
            for (var filled = 0; filled < keyAndIv.Length; filled += block.Length)
            {
                var input = new byte[block.Length + passwordBytes.Length + salt.Length];
                block.CopyTo(input, 0);
                passwordBytes.CopyTo(input, block.Length);
                salt.CopyTo(input, block.Length + passwordBytes.Length);
                block = MD5.HashData(input);
                System.Array.Copy(block, 0, keyAndIv, filled, System.Math.Min(block.Length, keyAndIv.Length - filled));
            }

            using (var aes = Aes.Create())
            {
                aes.Key = keyAndIv.AsSpan(0, 32).ToArray();
                var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(data ?? string.Empty), keyAndIv.AsSpan(32, 16), PaddingMode.PKCS7);
                var result = new byte[16 + cipher.Length];
                Encoding.ASCII.GetBytes("Salted__").CopyTo(result, 0);
                salt.CopyTo(result, 8);
                cipher.CopyTo(result, 16);
                return Convert.ToBase64String(result);
            }
        }
    }
}
