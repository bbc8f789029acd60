using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The data entry type, whose kinds are the data entry descriptors. Its host credentials are
    /// the web credentials of the entry, or the plain credentials of an older credential entry.
    /// </summary>
    public class DataConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public DataConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_DataEntry, ConnectionType.DataEntry, SvgNames.SecureNote)
        {
            this.SupportExternal = false;
        }

        public override string GetHostDomain(Connection connection) => connection.DataEntry.WebDomain ?? connection.DataEntry.Domain;

        public override string GetHostPassword(Connection connection, bool resolving = true) => connection.DataEntry.WebPassword ?? connection.DataEntry.Password;

        public override string GetHostUserName(Connection connection) => connection.DataEntry.WebUserName ?? connection.DataEntry.UserName;

        public override void SetHostDomain(Connection connection, string domain) => connection.DataEntry.WebDomain = domain;

        public override bool SetHostPassword(Connection connection, string password)
        {
            connection.DataEntry.WebPassword = password;
            return true;
        }

        public override void SetHostUserName(Connection connection, string userName) => connection.DataEntry.WebUserName = userName;
    }
}
