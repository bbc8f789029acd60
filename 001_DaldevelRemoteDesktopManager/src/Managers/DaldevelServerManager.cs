/*
 * Keeps an in-memory, process-wide store of refresh tokens keyed by server and username, and
 * checks the server version a data source reports against minimum thresholds. Add, get and clear
 * all lowercase both key parts first, so lookups ignore case. Tokens live only in the static
 * dictionary and are lost when the process ends. The version check warns through the UI and can
 * tell the caller to reject the data source.
 */
using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class DaldevelServerManager
    {
        public static void AddRefreshToken(string server, string username, string token)
        {
            // If any part is null or empty the call is ignored. An existing token for the same
            // pair is overwritten.
            if (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(username) || string.IsNullOrEmpty(token)) return;
            RefreshTokens[(server.ToLower(), username.ToLower())] = token;
        }

        private static readonly Version minimalSupportedServerFailVersion = new Version(2021, 1, 0, 0);

        private static readonly Version minimalSupportedServerWarningVersion = new Version(2021, 1, 0, 0);

        public static bool CheckServerVersion(RDMSConnectionDataSource dataSource)
        {
            // A missing or unparsable version counts as acceptable, so only a readable version can
            // fail the check.
            if (dataSource == null || string.IsNullOrEmpty(dataSource.ServerVersion)) return true;
            var serverVersion = dataSource.ServerVersion;
            if (!VersionUtils.IsValid(serverVersion))
                return true;
            var version = new Version(serverVersion);
            if (!string.IsNullOrEmpty(serverVersion))
            {
                // Both thresholds are 2021.1.0.0. So "2020.3.5.0" shows the warning and then
                // returns false, and "2021.1.0.0" passes with no message.
                if (version < minimalSupportedServerWarningVersion)
                {
                    UIManager.ShowWarningMessage(string.Format(MsgResources.DataSourceServerVersionCheckFailled, minimalSupportedServerWarningVersion));
                    if (version < minimalSupportedServerFailVersion)
                        return false;
                }
            }

            return true;
        }

        public static void ClearRefreshToken(string server, string username)
        {
            if (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(username)) return;
            var loweredServer = server.ToLower();
            var loweredUsername = username.ToLower();
            RefreshTokens.Remove((loweredServer, loweredUsername));
        }

        public static string GetRefreshToken(string server, string username)
        {
            // Returns an empty string, not null, both for bad input and for a pair with no stored
            // token.
            if (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(username)) return string.Empty;
            var loweredServer = server.ToLower();
            var loweredUsername = username.ToLower();
            return RefreshTokens.ContainsKey((loweredServer, loweredUsername)) ? RefreshTokens[(loweredServer, loweredUsername)] : string.Empty;
        }

        private static Dictionary<(string server, string username), string> RefreshTokens { get; set; } =
            new Dictionary<(string server, string username), string>();
    }
}
