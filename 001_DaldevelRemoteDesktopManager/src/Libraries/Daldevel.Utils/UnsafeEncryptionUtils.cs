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
    }
}
