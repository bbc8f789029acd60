using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The program's own rdm:// links, as the dashboards show them.
    /// </summary>
    public static class NavigationInternalService
    {
        public static string GenerateOpenConnectionUri(Connection connection)
            => ProtocolHandlerManager.GenerateUri(connection, ProtocolHandlerAction.Open);

        /// <summary>
        /// True for a link the program handles itself rather than the browser.
        /// </summary>
        public static bool IsInternal(Uri uri)
            => uri != null && string.Equals(uri.Scheme, "rdm", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Follows a link of a dashboard: hides a warning, opens a web page, approves or rejects an
        /// access request, or selects the entry the link names in the main window.
        /// </summary>
        public static void Navigate(Uri uri)
        {
            var parameter = ProtocolHandlerManager.ExtractUrlDefaultParameter(uri);
            var approve = string.Equals(uri.Host, nameof(ProtocolHandlerAction.Approve), StringComparison.OrdinalIgnoreCase);
            if (string.Equals(uri.Host, nameof(ProtocolHandlerAction.HideWarning), StringComparison.OrdinalIgnoreCase))
            {
                DashboardWarningManager.HideWarning(parameter);
            }
            else if (string.Equals(uri.Host, nameof(ProtocolHandlerAction.Url), StringComparison.OrdinalIgnoreCase))
            {
                TrackingManager.OpenUrl(parameter);
            }
            else if (approve || string.Equals(uri.Host, nameof(ProtocolHandlerAction.Reject), StringComparison.OrdinalIgnoreCase))
            {
                TemporaryAccessManager.AnswerAccessRequest(ProtocolHandlerManager.ExtractAccessRequestIDParameter(uri).ToGuid(), approve);
            }
            else
            {
                ProtocolHandlerManager.Process(uri.ToString());
                UIManager.FrmMain?.SelectConnection(AutoOpenManager.ConnectionIDs.FirstOrDefault());
            }
        }
    }
}
