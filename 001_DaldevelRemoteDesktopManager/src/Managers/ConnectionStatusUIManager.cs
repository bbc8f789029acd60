using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Checks the status of an entry before it is used.
    /// </summary>
    static class ConnectionStatusUIManager
    {
        /// <summary>
        /// An expired entry may not be used; with <paramref name="showMessage"/> the user is told.
        /// </summary>
        internal static bool ProcessStatus(Connection connection, bool showMessage)
        {
            var expiration = connection?.MetaInformation?.Expiration;
            if (expiration.HasValue && expiration.Value < DateTime.Now)
            {
                if (showMessage)
                {
                    UIService.ShowWarningMessage(string.Format(MsgResources.TheEntryXHasExpired, connection.Name));
                }

                return false;
            }

            return connection != null;
        }
    }
}
