// Stand-in for the Duo Auth API client: a local, file-backed Duo application (users, their devices and each device's passcode secret), written from the program's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using OtpNet;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Asks a Duo application whether a user must give a second factor, and checks the passcode
    /// of one of the user's devices. The application of an API host name is the file
    /// $XDG_DATA_HOME/Client/LocalDuo/HOST/store.json (see README); without it, or with other
    /// keys, Duo answers an error.
    /// </summary>
    public static class DuoManager
    {
        private static string apiHostname;
        private static string integrationKey;
        private static string secretKey;

        public static bool Authenticate(string username, string device, string passcode)
        {
            var secret = FindUser(username)?.Devices?.FirstOrDefault(d => d.Device == device)?.Secret;
            return !string.IsNullOrEmpty(secret) && !string.IsNullOrEmpty(passcode)
                && new Totp(Base32Encoding.ToBytes(secret)).VerifyTotp(passcode.Trim(), out _, new VerificationWindow(1, 1));
        }

        public static DuoPreAuthResponse Preauthentication(string username, string ipAddress, string trustedDeviceToken)
        {
            var application = Load();
            if (application == null || application.IntegrationKey != integrationKey || application.SecretKey != secretKey)
            {
                return new DuoPreAuthResponse { Status = DuoStatus.Error };
            }

            var user = application.Users?.FirstOrDefault(u => string.Equals(u.Name, username, StringComparison.OrdinalIgnoreCase));
            var result = user == null ? DuoPreAuthResult.Deny : user.Status;
            return new DuoPreAuthResponse
            {
                Status = DuoStatus.Ok,
                DuoPreAuthResult = result,
                Devices = result != DuoPreAuthResult.Auth ? null : user.Devices.Select(d => new DuoDevice { Device = d.Device, DisplayName = d.DisplayName, Capabilities = d.Capabilities }).ToList(),
            };
        }

        public static void SetSettings(string integrationKey, string secretKey, string apiHostname)
        {
            DuoManager.integrationKey = integrationKey;
            DuoManager.secretKey = secretKey;
            DuoManager.apiHostname = apiHostname;
        }

        private static StoredUser FindUser(string username)
            => Load()?.Users?.FirstOrDefault(u => string.Equals(u.Name, username, StringComparison.OrdinalIgnoreCase));

        private static StoredApplication Load()
        {
            if (string.IsNullOrEmpty(apiHostname))
            {
                return null;
            }

            var file = Path.Combine(FileService.LocalApplicationDirectory, "LocalDuo", FileService.ReplaceInvalidChars(apiHostname.ToLowerInvariant()), "store.json");
            return File.Exists(file) ? JsonSerializer.Deserialize<StoredApplication>(File.ReadAllText(file)) : null;
        }

        private class StoredApplication
        {
            public string IntegrationKey { get; set; }

            public string SecretKey { get; set; }

            public List<StoredUser> Users { get; set; }
        }

        private class StoredUser
        {
            public string Name { get; set; }

            public DuoPreAuthResult Status { get; set; } = DuoPreAuthResult.Auth;

            public List<StoredDevice> Devices { get; set; } = new List<StoredDevice>();
        }

        private class StoredDevice
        {
            public string Device { get; set; }

            public string DisplayName { get; set; }

            public string[] Capabilities { get; set; }

            /// <summary>
            /// The base32 secret of the passcodes (TOTP) the device shows.
            /// </summary>
            public string Secret { get; set; }
        }
    }

    public class DuoPreAuthResponse
    {
        public DuoStatus Status { get; set; }

        public DuoPreAuthResult DuoPreAuthResult { get; set; }

        public List<DuoDevice> Devices { get; set; }
    }

    public enum DuoStatus
    {
        Ok,
        Error,
    }

    public enum DuoPreAuthResult
    {
        Auth,
        Allow,
        Deny,
    }
}
