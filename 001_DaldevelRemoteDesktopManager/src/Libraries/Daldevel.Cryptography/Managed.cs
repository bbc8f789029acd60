using System;
using System.Security.Cryptography;
using System.Text;

namespace Daldevel.Cryptography
{
    /// <summary>
    /// Encryption under a password: AES-256-CBC with a key drawn from the password by PBKDF2
    /// (SHA-256, the given iterations, a random salt). The text is Base64 of salt, IV and cipher
    /// text.
    /// </summary>
    public static partial class Managed
    {
        private const int IvSize = 16;
        private const int KeySize = 32;
        private const int SaltSize = 16;

        public static byte[] DecryptWithPassword(string base64, string password, uint iterations)
        {
            var data = Convert.FromBase64String(base64);
            if (data.Length < SaltSize + IvSize)
            {
                throw new CryptographicException("The encrypted value is too short.");
            }

            using (var aes = CreateAes(password, data.AsSpan(0, SaltSize).ToArray(), iterations))
            {
                return aes.DecryptCbc(data.AsSpan(SaltSize + IvSize), data.AsSpan(SaltSize, IvSize), PaddingMode.PKCS7);
            }
        }

        public static string EncryptWithPasswordAsBase64String(byte[] data, string password, uint iterations)
        {
            var salt = RandomNumberGenerator.GetBytes(SaltSize);
            var iv = RandomNumberGenerator.GetBytes(IvSize);
            using (var aes = CreateAes(password, salt, iterations))
            {
                var cipher = aes.EncryptCbc(data, iv, PaddingMode.PKCS7);
                var result = new byte[SaltSize + IvSize + cipher.Length];
                salt.CopyTo(result, 0);
                iv.CopyTo(result, SaltSize);
                cipher.CopyTo(result, SaltSize + IvSize);
                return Convert.ToBase64String(result);
            }
        }

        /// <summary>
        /// A one-way hash of the data, the same each time for the same data: SHA-256 applied
        /// <paramref name="iterations"/> times, in Base64.
        /// </summary>
        public static string HashPassword(byte[] data, int iterations)
        {
            var hash = data;
            for (var i = 0; i < Math.Max(iterations, 1); i++)
            {
                hash = SHA256.HashData(hash);
            }

            return Convert.ToBase64String(hash);
        }

        private static Aes CreateAes(string password, byte[] salt, uint iterations)
        {
            var aes = Aes.Create();
            aes.Key = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password ?? string.Empty), salt, (int)iterations, HashAlgorithmName.SHA256, KeySize);
            return aes;
        }
    }
}
