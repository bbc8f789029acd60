// Stand-in for the Keeper SDK (KeeperSecurity.Vault), written from the program's callers only; it reads the vault of the local KeeperCloud store.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using KeeperSecurity.Authentication;
using KeeperSecurity.Authentication.Async;

namespace KeeperSecurity.Vault
{
    /// <summary>
    /// The vault of a signed-in account: its folders and records as last synchronised.
    /// </summary>
    public class VaultOnline
    {
        private KeeperCloudAccount account = new KeeperCloudAccount();

        public VaultOnline(Auth auth)
        {
            this.Auth = auth;
        }

        public Auth Auth { get; }

        public IEnumerable<FolderNode> Folders => this.account.Folders;

        public IEnumerable<PasswordRecord> PasswordRecords => this.account.PasswordRecords;

        public IEnumerable<TypedRecord> TypedRecords => this.account.TypedRecords;

        /// <summary>
        /// The folder the record is in; null for a record at the root of the vault.
        /// </summary>
        public FolderNode GetRecordFolder(string recordUid)
            => recordUid != null && this.account.RecordFolders.TryGetValue(recordUid, out var folderUid) ? this.account.Folders.FirstOrDefault(f => f.FolderUid == folderUid) : null;

        /// <summary>
        /// Reads the vault from the service; the account must be signed in on an approved device.
        /// </summary>
        public Task SyncDown()
        {
            if (!this.Auth.IsAuthenticated)
            {
                throw new KeeperApiException("session_token_expired", "The account is not signed in.");
            }

            this.account = KeeperCloud.Open(this.Auth.Endpoint.Server).GetVault(this.Auth.Username, this.Auth.DeviceToken);
            return Task.CompletedTask;
        }
    }
}
