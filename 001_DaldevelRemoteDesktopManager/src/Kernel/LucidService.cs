using System;
using System.Linq;
using System.Security.Cryptography;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Options;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// What the program keeps of the sign-in service: the refresh token of each user (in the
    /// option extension, saved with the options) and the key of this device (in the sensitive
    /// options). User names compare without case.
    /// </summary>
    public static class LucidService
    {
        public static void AddRefreshToken(string username, string refreshToken)
        {
            RemoveRefreshToken(username);
            OptionService.OptionExtension.LucidRefreshTokens.Add(new LucidRefreshToken { UserName = username, Token = refreshToken });
        }

        public static LucidDeviceKey GetDeviceKey() => OptionService.OptionSensitive.DeviceKey;

        /// <summary>
        /// The key of this device, made and saved the first time: a new ID and 32 random bytes,
        /// base64url.
        /// </summary>
        public static LucidDeviceKey GetOrSetDeviceKey()
        {
            if (OptionService.OptionSensitive.DeviceKey == null)
            {
                var key = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
                OptionService.OptionSensitive.DeviceKey = new LucidDeviceKey { Id = Guid.NewGuid().ToString(), Key = key };
                OptionService.SaveOptionsSensitive();
            }

            return OptionService.OptionSensitive.DeviceKey;
        }

        public static string GetRefreshToken(string username)
            => OptionService.OptionExtension.LucidRefreshTokens.FirstOrDefault(t => string.Equals(t.UserName, username, StringComparison.OrdinalIgnoreCase))?.Token;

        public static void RemoveRefreshToken(string username)
            => OptionService.OptionExtension.LucidRefreshTokens.RemoveAll(t => string.Equals(t.UserName, username, StringComparison.OrdinalIgnoreCase));
    }
}
