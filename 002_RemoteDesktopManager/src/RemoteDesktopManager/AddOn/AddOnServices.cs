using System;
using System.Security.Cryptography;
using System.Text;

namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// Encrypts the secrets an add-on keeps in its settings, with AES-GCM under a key derived from
    /// the add-on's ID: only the same ID decrypts them. The text is Base64 of nonce, cipher text and
    /// tag; an empty value stays empty.
    /// </summary>
    public static class AddOnServices
    {
        private const int KeySize = 32;
        private const int NonceSize = 12;
        private const int TagSize = 16;

        private static readonly byte[] KeyInfo = Encoding.UTF8.GetBytes("RemoteDesktopManager.AddOn.AddOnServices");

        /// <summary>
        /// Throws <see cref="CryptographicException"/> when the text was not encrypted with this
        /// add-on ID or was altered.
        /// </summary>
        public static string Decrypt(string text, string addOnId)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            var data = Convert.FromBase64String(text);
            if (data.Length < NonceSize + TagSize)
            {
                throw new CryptographicException("The encrypted value is too short.");
            }

            var plain = new byte[data.Length - NonceSize - TagSize];
            using (var aes = new AesGcm(CreateKey(addOnId), TagSize))
            {
                aes.Decrypt(data.AsSpan(0, NonceSize), data.AsSpan(NonceSize, plain.Length), data.AsSpan(NonceSize + plain.Length), plain);
            }

            return Encoding.UTF8.GetString(plain);
        }

        public static string Encrypt(string text, string addOnId)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            var plain = Encoding.UTF8.GetBytes(text);
            var data = new byte[NonceSize + plain.Length + TagSize];
            RandomNumberGenerator.Fill(data.AsSpan(0, NonceSize));
            using (var aes = new AesGcm(CreateKey(addOnId), TagSize))
            {
                aes.Encrypt(data.AsSpan(0, NonceSize), plain, data.AsSpan(NonceSize, plain.Length), data.AsSpan(NonceSize + plain.Length));
            }

            return Convert.ToBase64String(data);
        }

        private static byte[] CreateKey(string addOnId)
            => HKDF.DeriveKey(HashAlgorithmName.SHA256, Encoding.UTF8.GetBytes(addOnId), KeySize, null, KeyInfo);
    }
}
