/*
 * Finds private key entries and turns an entry's link to a key entry into the key itself.
 * FindPrivateKeyInUserVault looks a key up by name among private connections, and lets the user
 * pick another key when the name is not resolved. ResolvePrivateKey follows PrivateKeyConnectionID
 * links, applying overrides to copies, until it reaches an entry with no link, which supplies the
 * key. ApplyPrivateKey stores that key on the entry and drops the link.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class PrivateKeyManager
    {
        public static Connection FindPrivateKeyInUserVault(string privateKeyName)
        {
            Connection privateKeyConnection = null;
            // A name with no match gives a null ID here, and so a null result below.
            var privateKeyConnectionID = PrivateConnectionManager.FindConnectionIDByName(privateKeyName, ConnectionType.PrivateKey)?.GetConnectionID();

            if (string.IsNullOrWhiteSpace(privateKeyConnectionID))
            {
                return null;
            }

            // When the ID equals Guid.Empty as text, the user is asked whether to choose another
            // key. The choice is offered only among private-key entries whose key source is not
            // None, and answering No returns null.
            if (privateKeyConnectionID == System.Guid.Empty.ToString())
            {
                if (UIManager.ShowYesNoQuestionMessage(string.Format(MsgResources.UnableToFindThePrivateKeyXDoYouWantToSelectAnotherPrivateKey, privateKeyName)) == System.Windows.Forms.DialogResult.Yes)
                {
                    var candidates = PrivateConnectionManager.Connections.Where(x => x.ConnectionType == ConnectionType.PrivateKey && x.Credentials.CredentialType == CredentialResolverConnectionType.PrivateKey && x.Credentials.PrivateKeyType != PrivateKeySource.None).ToArray();
                    privateKeyConnection = UIService.SelectCredential(null, candidates, hideAskForCredentialOption: true);
                }
            }
            else
            {
                // The name was found in the user's vault, so the entry is taken from there.
                privateKeyConnection = EngineCurrencyManager.PrivateVaultEngine?.FindConnection(privateKeyConnectionID);
            }

            return privateKeyConnection;
        }

        public static void ApplyPrivateKey(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(connection.PrivateKeyConnectionID))
            {
                return;
            }

            // The key is resolved before the link is cleared, because resolution follows that
            // link. Afterwards the entry carries the key itself.
            var key = ResolvePrivateKey(connection);

            ConnectionTypeManager.SetPrivateKey(connection, key);

            connection.PrivateKeyConnectionID = string.Empty;
        }

        public static bool IsExternalCredential(Connection connection)
        {
            if (connection == null)
            {
                return false;
            }
            else
            {
                // True only for private-key entries whose key comes from Secret Server (either
                // credential type) in PrivateKey mode, or from Keeper with a key type other than
                // None.
                return connection.ConnectionType == ConnectionType.PrivateKey && (((connection.Credentials.CredentialType == CredentialResolverConnectionType.SecretServer || connection.Credentials.CredentialType == CredentialResolverConnectionType.SecretServerAPI) && connection.Credentials.SecretServerCredentialMode == SecretServerCredentialMode.PrivateKey) || (connection.Credentials.CredentialType == CredentialResolverConnectionType.Keeper && connection.Credentials.KeeperPrivateKeyType != KeeperPrivateKeyType.None));
            }
        }

        /// <summary>
        /// Recursive: an entry with no link returns its own key through GetPrivateKey, and
        /// otherwise the linked entry is resolved in turn. For example, if A links to B and B has
        /// no link, the result is B's key after B's overrides are applied.
        /// </summary>
        public static DataPrivateKey ResolvePrivateKey(Connection connection)
        {
            if (connection == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(connection.PrivateKeyConnectionID))
            {
                return ConnectionTypeManager.GetPrivateKey(connection, false);
            }
            else
            {
                // The referenced entry is copied before overrides are applied, so the stored entry
                // stays unchanged; a chain that loops back on itself would recurse without end. A
                // deleted key entry gives no key.
                var privateKeyConnection = EngineCurrencyManager.DataSourceEngine.FindConnection(connection.PrivateKeyConnectionID)?.Copy();
                if (privateKeyConnection == null)
                {
                    return null;
                }

                ConnectionOverrideManager.ApplyOverride(privateKeyConnection, OverrideMode.Copy, true);

                return ResolvePrivateKey(privateKeyConnection);
            }
        }

        /// <summary>
        /// Resolves through an explicit key-entry ID instead of the entry's own link. The found
        /// entry is passed on without being copied or having overrides applied; the one-argument
        /// overload returns null if the lookup found nothing.
        /// </summary>
        public static DataPrivateKey ResolvePrivateKey(Connection connection, string privateKeyConnectionId)
        {
            if (connection == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(privateKeyConnectionId))
            {
                return ConnectionTypeManager.GetPrivateKey(connection, false);
            }
            else
            {
                var privateKeyConnection = EngineCurrencyManager.DataSourceEngine.FindConnection(privateKeyConnectionId);

                return ResolvePrivateKey(privateKeyConnection);
            }
        }

        public static bool SupportPrivateKey(Connection connection)
        {
            if (connection == null)
            {
                return false;
            }

            // A connection with no descriptor never supports a key. Otherwise the descriptor's
            // flag decides, and private-key entries that hold their own key are accepted as well.
            var connectionDescriptor = ConnectionTypeManager.Find(connection);

            if (connectionDescriptor == null)
            {
                return false;
            }

            if (connectionDescriptor.SupportPrivateKey)
            {
                return true;
            }

            return connection.ConnectionType == ConnectionType.PrivateKey && connection.Credentials.CredentialType == CredentialResolverConnectionType.PrivateKey;
        }
    }
}
