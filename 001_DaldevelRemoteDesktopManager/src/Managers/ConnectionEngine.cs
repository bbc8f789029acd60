using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Interfaces;
using Daldevel.RemoteDesktopManager.Business.Statistics;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The entries of one data source, as read from it.
    /// </summary>
    public class ConnectionEngine
    {
        public ConnectionEngine(BaseConnectionDataSource dataSource)
        {
            this.DataSource = dataSource;
        }

        public Connection[] Connections => this.InternalConnectionList.ToArray();

        public BaseConnectionDataSource DataSource { get; }

        public InternalConnectionList InternalConnectionList { get; } = new InternalConnectionList();

        /// <summary>
        /// How many entries of each family the engine holds, templates left out. The program has
        /// no certificate or sub-connection entries, so those counts stay at zero.
        /// </summary>
        public ConnectionEngineStats Stats
        {
            get
            {
                var list = this.InternalConnectionList.List;
                return new ConnectionEngineStats
                {
                    EntryCount = list.Count(c => !c.IsTemplate && c.ConnectionType != ConnectionType.Group && c.ConnectionType != ConnectionType.Root),
                    GroupCount = list.Count(c => ConnectionDefinitionManager.IsGroupType(c, false)),
                    SessionCount = list.Count(c => ConnectionDefinitionManager.IsSessionType(c, false) || ConnectionDefinitionManager.IsSyncType(c, false)),
                    VPNCount = list.Count(c => ConnectionDefinitionManager.IsVPNType(c, false)),
                    SynchronizerCount = list.Count(c => ConnectionDefinitionManager.IsSyncType(c, false)),
                    DataEntryCount = list.Count(c => ConnectionDefinitionManager.IsDataEntryType(c, false)),
                    DocumentCount = list.Count(c => ConnectionDefinitionManager.IsDocumentType(c, false)),
                    CredentialCount = list.Count(c => ConnectionDefinitionManager.IsCredentialType(c, false)),
                    ContactCount = list.Count(c => ConnectionDefinitionManager.IsContactType(c, false)),
                    SessionScriptToolCount = list.Count(c => ConnectionDefinitionManager.IsSessionToolType(c, false)),
                };
            }
        }

        /// <summary>
        /// The signed-in user, for data sources that have users.
        /// </summary>
        public UserEntity User { get; set; }

        public Connection FindConnection(string id)
            => Guid.TryParse(id, out var guid) ? this.FindConnection(guid) : null;

        public Connection FindConnection(Guid id)
            => this.InternalConnectionList.List.FirstOrDefault(c => c.ID == id);

        /// <summary>
        /// The entry of the ID, when it stands in the vault <paramref name="repositoryID"/> (any
        /// vault when null).
        /// </summary>
        public Connection FindConnection(Guid id, string repositoryID)
        {
            var connection = this.FindConnection(id);
            return repositoryID == null || connection == null || string.Equals(connection.RepositoryID, repositoryID, StringComparison.OrdinalIgnoreCase) ? connection : null;
        }

        /// <summary>
        /// Reads the entries of the data source again.
        /// </summary>
        public void Load()
        {
            this.InternalConnectionList.Clear();
            this.InternalConnectionList.AddRange(this.DataSource.GetConnections());
            this.InternalConnectionList.Sort();
        }

        /// <summary>
        /// True when the entries read hold the root of the data source.
        /// </summary>
        public bool HasRootConnection => this.InternalConnectionList.List.Any(c => c.ConnectionType == ConnectionType.Root);

        /// <summary>
        /// The vault opened in the data source.
        /// </summary>
        public string RepositoryID => this.DataSource.RepositoryID;

        /// <summary>
        /// Encrypts the saved form of the entries; none until the data source sets a key.
        /// </summary>
        public ISecurityProvider SecurityProvider { get; set; } = new NoSecurityProvider();

        /// <summary>
        /// Forgets the entries and the user when the data source signs out.
        /// </summary>
        public void Logoff()
        {
            this.InternalConnectionList.Clear();
            this.User = null;
        }

        /// <summary>
        /// The entries that hold a one-time password key of their own, which other entries can
        /// take their one-time password from.
        /// </summary>
        public Connection[] OTPCredentials
            => this.Connections.Where(c => c.OTP.SourceMode == CredentialSourceMode.Specific && !string.IsNullOrEmpty(c.OTP.Key)).ToArray();

        /// <summary>
        /// Forgets what was read, before the data source is read again: the entries (left to
        /// their other users), the signed-in user, the key of the saved form.
        /// </summary>
        public void Reset(bool connections, bool user, bool securityProvider)
        {
            if (connections)
            {
                this.InternalConnectionList.Clear(false);
            }

            if (user)
            {
                this.User = null;
            }

            if (securityProvider)
            {
                this.SecurityProvider = new NoSecurityProvider();
            }
        }
    }
}
