namespace Daldevel.RemoteDesktopManager.Managers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary>
    /// The commands of the dashboard actions on sessions, one-time passwords and check-outs.
    /// </summary>
    internal static partial class ActionManager
    {
        /// <summary>
        /// The sessions opened since the program started, until they are closed.
        /// </summary>
        private static readonly List<ConnectionResult> OpenedSessions = new List<ConnectionResult>();

        /// <summary>
        /// The entries a folder opens: those whose folder it is.
        /// </summary>
        internal static Connection[] GetFolderEntries(Connection folder)
            => DataSourceService.DataSource?.Engine.Connections
                .Where(c => c.ConnectionType != ConnectionType.Group && !c.IsTemplate && c.Groups.Any(g => string.Equals(g.Trim('\\'), folder.GroupMain.Trim('\\'), StringComparison.CurrentCultureIgnoreCase)))
                .ToArray() ?? Array.Empty<Connection>();

        /// <summary>
        /// The open sessions of the entry, or of the entries of a folder.
        /// </summary>
        internal static ConnectionResult[] GetOpenedSessions(Connection connection)
        {
            var ids = connection?.ConnectionType == ConnectionType.Group ? GetFolderEntries(connection).Select(c => c.ID.ToString()).ToArray() : new[] { connection?.ID.ToString() };
            return OpenedSessions.Where(session => ids.Contains(session.OriginalConnectionID)).ToArray();
        }

        /// <summary>
        /// Ends the sessions of the entry (or folder): the program that shows one is stopped, then
        /// its type does what it does after a close.
        /// </summary>
        internal static void CloseSessions(Connection connection)
        {
            foreach (var session in GetOpenedSessions(connection))
            {
                OpenedSessions.Remove(session);
                LogManager.LogDebug($"Closing {session.Connection.Name}");
                if (session.Process is { HasExited: false })
                {
                    session.Process.Kill(true);
                }

                ConnectionTypeService.FindConnectorDescriptor(session.Connection)?.AfterClose(session);
            }

            UIManager.FrmMain.RefreshDashboard();
        }

        internal static void ViewOTP(Connection connection)
        {
            var code = OtpHelper.GetOTPCode(connection);
            if (code != null)
            {
                UIManager.ShowMessage($"{connection.Name}\n{UIResources.lblOneTimePassword}: {code}");
            }
        }

        /// <summary>
        /// Checks the entry out for the signed-in user, until the data source checks it in by
        /// itself when its settings say so.
        /// </summary>
        internal static void CheckOut(Connection connection)
        {
            var settings = ConnectionManager.DataSourceSettings;
            if (!ConnectionManager.DataSource.State.CheckOut(connection, null, settings.IsAutoCheckIn ? DateTime.Now.AddMinutes(settings.AutoCheckInAfter) : null))
            {
                UIManager.ShowErrorMessage(MsgResources.UnableToExecuteAction);
            }

            UIManager.FrmMain.RefreshDashboard();
        }

        internal static void CheckIn(Connection connection)
        {
            if (!ConnectionManager.DataSource.State.CheckIn(connection.ID))
            {
                UIManager.ShowErrorMessage(MsgResources.UnableToExecuteAction);
            }

            UIManager.FrmMain.RefreshDashboard();
        }
    }
}
