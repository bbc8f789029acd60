using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Where an entry stands against its expiration date.
    /// </summary>
    static class ConnectionStatusManager
    {
        /// <summary>
        /// Whole days left until the entry expires; null when it has no expiration date.
        /// </summary>
        internal static int? GetExpirationDays(Connection connection)
        {
            var expiration = connection?.MetaInformation?.Expiration;
            return expiration.HasValue ? (int)Math.Ceiling((expiration.Value - DateTime.Now).TotalDays) : null;
        }

        internal static bool IsExpired(Connection connection) => GetExpirationDays(connection) <= 0;

        /// <summary>
        /// Not expired yet, but within the days the options warn ahead.
        /// </summary>
        internal static bool IsExpiring(Connection connection)
            => GetExpirationDays(connection) is int days && days > 0 && days <= OptionManager.Options.NotificationExpiringDays;
    }
}
