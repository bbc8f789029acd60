namespace Client.Tools
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// The Dashlane device ID (UKI) of this computer for an account.
    /// </summary>
    public static class DashlaneHelper
    {
        /// <summary>
        /// Derives the device ID from the user name and password: the same account gives the same
        /// ID, and the password cannot be read back from it. Empty when either is missing.
        /// </summary>
        public static string GetDeviceID(string username, string password)
        {
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                return string.Empty;
            }

            var salt = SHA256.HashData(Encoding.UTF8.GetBytes(username.Trim().ToLowerInvariant()));
            var key = Rfc2898DeriveBytes.Pbkdf2(password, salt, 10000, HashAlgorithmName.SHA256, 16);
            return Convert.ToHexString(key).ToLowerInvariant();
        }
    }
}
