/*
 * Describes the Box connection type as an embedded-only file explorer and resolves its
 * credentials. The getters return null for anonymous entries and the entry's own values when
 * UseMyAccountSettings is off. Otherwise they return the user's saved settings. The setters always
 * write the entry's own values.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class BoxNetConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public BoxNetConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_BoxNet, ConnectionType.BoxNetFile, Managers.SvgNames.BoxNet)
        {
            SupportExternal = false;
            ConnectionCategory = ConnectionCategory.FileExplorer;
            // Closing an embedded session is registered as CloseIgnore for logging.
            SupportLogCloseEmbedded = ConnectionLogCloseMode.CloseIgnore;
            SupportEmbedded = true;
        }
        
        public override string GetHostPassword(Connection connection, bool resolving = true)
        {
            // Anonymous takes priority over every other setting: an anonymous entry gets null even
            // when a password is stored on it.
            if (connection == null || connection.BoxNet.Anonymous)
                return null;

            if (!connection.BoxNet.UseMyAccountSettings)
                return connection.BoxNet.Password;

            // Example: with UseMyAccountSettings on and Anonymous off, the password comes from the
            // user settings regardless of what is stored on the entry.
            return Kernel.DataSourceService.UserSettings.BoxNetPassword;
        }

        public override string GetHostUserName(Connection connection)
        {
            if (connection == null || connection.BoxNet.Anonymous)
                return null;

            if (!connection.BoxNet.UseMyAccountSettings)
                return connection.BoxNet.UserName;

            return Kernel.DataSourceService.UserSettings.BoxNetUsername;
        }

        public override bool SetHostPassword(Connection connection, string password)
        {
            if (connection == null) return false;
            // Writes only the entry's own field, which the getter ignores while
            // UseMyAccountSettings is on.
            connection.BoxNet.Password = password;
            return true;
        }

        public override void SetHostUserName(Connection connection, string userName)
        {
            if (connection == null) return;
            connection.BoxNet.UserName = userName;
            // A non-empty user name clears Anonymous, so the getters will return it. An empty name
            // leaves Anonymous unchanged.
            if (!string.IsNullOrEmpty(userName))
            {
                connection.BoxNet.Anonymous = false;
            }
        }
    }
}
