namespace Daldevel.RemoteDesktopManager.Managers
{
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary>
    /// The VPN an entry opens before its session, through its VPN add-on.
    /// </summary>
    static partial class ActionManager
    {
        /// <summary>
        /// Opens the entry's VPN with the add-on's settings. False when the add-on gave no
        /// result: the user is told and the session is not opened. True when the entry has no VPN.
        /// </summary>
        private static bool OpenVPN(Connection connection)
        {
            var addOn = VPNTypeManager.FindAddOn(connection);
            if (addOn == null)
            {
                return true;
            }

            LogManager.LogDebug($"Opening the VPN {addOn.Name} of {connection.Name}");
            if (addOn.Open(connection.VPN.Parameters, null) == null)
            {
                UIManager.ShowErrorMessage(string.Format(MsgResources.UnableToOpenX, $"{UIResources.lblVPN} {addOn.Name}"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Closes the entry's VPN when its session ends: when the session's program exits, or at
        /// once when no program runs for it (or the session did not open).
        /// </summary>
        private static void CloseVPNWhenEnded(Connection connection, ConnectionResult result)
        {
            var addOn = VPNTypeManager.FindAddOn(connection);
            if (addOn == null)
            {
                return;
            }

            void Close()
            {
                LogManager.LogDebug($"Closing the VPN {addOn.Name} of {connection.Name}");
                addOn.Close(addOn.Name, connection.VPN.Parameters);
            }

            if (result?.Process == null)
            {
                Close();
                return;
            }

            result.Process.EnableRaisingEvents = true;
            result.Process.Exited += (sender, e) => Close();
        }
    }
}
