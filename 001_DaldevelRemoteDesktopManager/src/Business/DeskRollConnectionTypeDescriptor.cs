/*
 * Pairs an empty connector descriptor with the DeskRoll type descriptor. The type supports
 * embedded opening, overrides, credentials and the credential repository, and sits in the Other
 * category.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class DeskRollConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
    }

    /// <summary>
    /// Embedded-only type whose credentials are kept in the DeskRoll settings viewed as a
    /// WebConnection.
    /// </summary>
    public class DeskRollConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public DeskRollConnectionTypeDescriptor() : base(BusinessResources.ConnectionType_DeskRoll, ConnectionType.DeskRoll, SvgNames.DeskRoll)
        {
            SupportEmbedded = true;
            SupportExternal = false;
            SupportConnectionOverrides = true;
            SupportCredentialRepository = true;
            SupportCredentials = true;
            ConnectionCategory = ConnectionCategory.Other;
        }

        /// <summary>
        /// None of the four accessors check for null. A null connection or null DeskRoll settings
        /// throws, and settings that are not a WebConnection make the cast throw
        /// InvalidCastException.
        /// </summary>
        public override string GetHostPassword(Connection connection, bool resolving = true) => ((WebConnection)connection.DeskRoll).Password;

        public override string GetHostUserName(Connection connection) => ((WebConnection)connection.DeskRoll).UserName;

        /// <summary>
        /// Always reports success, because the password is written without any check.
        /// </summary>
        public override bool SetHostPassword(Connection connection, string password)
        {
            ((WebConnection)connection.DeskRoll).Password = password;
            return true;
        }

        public override void SetHostUserName(Connection connection, string userName)
        {
            ((WebConnection)connection.DeskRoll).UserName = userName;
        }
    }
}
