using System;
using System.Security.Cryptography;
using System.Text;
using KeeperSecurity.Configuration;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Keeps the secret values of the Keeper configuration encrypted with AES-GCM under a key
    /// made from the given bytes (SHA-256). A value is kept as base 64 of nonce, cipher text and tag.
    /// </summary>
    public class KeeperEncryptionAesV2Protector : IConfigurationProtection
    {
        private const int NonceSize = 12;
        private const int TagSize = 16;

        private readonly byte[] key;

        public KeeperEncryptionAesV2Protector(byte[] key)
        {
            this.key = SHA256.HashData(key ?? new byte[0]);
        }

        public string Protect(string data)
        {
            if (data == null)
            {
                return null;
            }

            var plain = Encoding.UTF8.GetBytes(data);
            var result = new byte[NonceSize + plain.Length + TagSize];
            var nonce = result.AsSpan(0, NonceSize);
            RandomNumberGenerator.Fill(nonce);
            using (var aes = new AesGcm(this.key, TagSize))
            {
                aes.Encrypt(nonce, plain, result.AsSpan(NonceSize, plain.Length), result.AsSpan(NonceSize + plain.Length, TagSize));
            }

            return Convert.ToBase64String(result);
        }

        /// <summary>
        /// Throws <see cref="CryptographicException"/> when the value was not made with this key.
        /// </summary>
        public string Unprotect(string data)
        {
            if (data == null)
            {
                return null;
            }

            var bytes = Convert.FromBase64String(data);
            var plain = new byte[bytes.Length - NonceSize - TagSize];
            using (var aes = new AesGcm(this.key, TagSize))
            {
                aes.Decrypt(bytes.AsSpan(0, NonceSize), bytes.AsSpan(NonceSize, plain.Length), bytes.AsSpan(NonceSize + plain.Length, TagSize), plain);
            }

            return Encoding.UTF8.GetString(plain);
        }
    }
}
