/*
 * Defines the CyberArk dashboard connection type. Its connector descriptor adds nothing to the
 * base class. Its type descriptor reads and writes host, user name and password on the
 * connection's CyberArkDashboard settings. The type is in the management category, cannot be
 * opened externally, does not use the common credentials and is excluded from the free edition.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors.CyberArkDashboard;
using Daldevel.RemoteDesktopManager.Business.Editors.CyberArkDashboard;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class CyberArkDashboardConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
    }

    public class CyberArkDashboardConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public CyberArkDashboardConnectionTypeDescriptor() : base(BusinessResources.ConnectionType_CyberArkDashboard, ConnectionType.CyberArkDashboard, SvgNames.CyberArk)
        {
            SupportConnectionOverrides = true;
            ConnectionCategory = ConnectionCategory.Management;
            SupportExternal = false;
            SupportCredentials = false;
            IsExcludedFromFree = true;
        }

        /// <summary>
        /// Host, user name and their setters dereference connection.CyberArkDashboard directly, so
        /// they need a non-null connection with these settings present.
        /// </summary>
        public override string GetHost(Connection connection)
        {
            return connection.CyberArkDashboard.Host;
        }

        public override void SetHost(Connection connection, string host)
        {
            connection.CyberArkDashboard.Host = host;
        }

        /// <summary>
        /// Only the connection itself is checked for null here. The resolving flag has no effect.
        /// </summary>
        public override string GetHostPassword(Connection connection, bool resolving = true)
        {
            if (connection == null)
                return string.Empty;

            return connection.CyberArkDashboard.Password;
        }

        /// <summary>
        /// Returns false without writing when the connection or its CyberArkDashboard settings are
        /// null, and true once the password is stored.
        /// </summary>
        public override bool SetHostPassword(Connection connection, string password)
        {
            if (connection?.CyberArkDashboard == null)
                return false;

            connection.CyberArkDashboard.Password = password;
            return true;
        }

        public override string GetHostUserName(Connection connection)
        {
            return connection.CyberArkDashboard.Username;
        }

        public override void SetHostUserName(Connection connection, string userName)
        {
            connection.CyberArkDashboard.Username = userName;
        }
    }
}
