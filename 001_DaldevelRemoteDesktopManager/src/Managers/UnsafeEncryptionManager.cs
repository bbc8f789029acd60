using System;
using System.Security.Cryptography;
using System.Text;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Hashes, and hides saved values under a key the program knows: this keeps them from being
    /// read at a glance, not from someone who has the program.
    /// </summary>
    static class UnsafeEncryptionManager
    {
        internal static string CreateHash(string value) => UnsafeEncryptionUtils.CreateSHAHash(value);

        /// <summary>
        /// The value hidden by <see cref="Obfuscate"/>; empty when it cannot be read with the key.
        /// </summary>
        internal static string Deobfuscate(string value, string key)
        {
            try
            {
                var data = Convert.FromBase64String(value);
                using var aes = CreateAes(key);
                return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
            }
            catch (Exception ex) when (ex is FormatException || ex is CryptographicException || ex is ArgumentException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The value encrypted with AES under the SHA-256 of the key, with a new IV in front,
        /// in base 64.
        /// </summary>
        internal static string Obfuscate(string value, string key)
        {
            using var aes = CreateAes(key);
            var iv = RandomNumberGenerator.GetBytes(16);
            var data = aes.EncryptCbc(Encoding.UTF8.GetBytes(value ?? string.Empty), iv);
            var result = new byte[iv.Length + data.Length];
            iv.CopyTo(result, 0);
            data.CopyTo(result, iv.Length);
            return Convert.ToBase64String(result);
        }

        private static Aes CreateAes(string key)
        {
            var aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key ?? string.Empty));
            return aes;
        }
    }
}
