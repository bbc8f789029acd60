using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// An entry on its way from a database or server into the engine: its encrypted saved form
    /// (<see cref="Value"/>), the form once decrypted (<see cref="Data"/>) and the entry read from
    /// it (<see cref="Connection"/>).
    /// </summary>
    public class DatabaseConnectionInformation
    {
        public int AttachmentCount { get; set; }

        public int AttachmentPrivateCount { get; set; }

        public Connection Connection { get; set; }

        public Guid ConnectionID { get; set; }

        /// <summary>
        /// The saved form of the entry, decrypted; empty when it could not be decrypted.
        /// </summary>
        public string Data { get; set; }

        public ConnectionEngine Engine { get; set; }

        public int HandbookCount { get; set; }

        public IntelligentCacheAction IntelligentCacheAction { get; set; }

        /// <summary>
        /// What the caller keeps with the entry.
        /// </summary>
        public object Object { get; set; }

        public string RepositoryID { get; set; }

        public Guid SecurityGroup { get; set; }

        public int TodoOpenCount { get; set; }

        /// <summary>
        /// The saved form of the entry as the data source holds it, encrypted.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Decrypts and reads the entries on several threads, unless the options turn that off.
        /// An entry that fails is left without <see cref="Connection"/>, for the caller to try
        /// again on its own.
        /// </summary>
        public static void DecryptAndDeserializeData(BaseConnectionDataSource dataSource, List<DatabaseConnectionInformation> informations)
        {
            if (OptionManager.Options.DisableMultiThreadLoading)
            {
                return;
            }

            Parallel.ForEach(informations, information =>
            {
                information.DecryptData(dataSource, false);

                if (!string.IsNullOrEmpty(information.Data))
                {
                    information.DeserializeData(false);
                }
            });
        }

        /// <summary>
        /// Decrypts <see cref="Value"/> into <see cref="Data"/> with the engine's security
        /// provider; unless <paramref name="throwOnError"/>, a failure leaves Data empty.
        /// </summary>
        public void DecryptData(BaseConnectionDataSource dataSource, bool throwOnError)
        {
            if (string.IsNullOrEmpty(this.Value))
            {
                this.Data = null;
                return;
            }

            try
            {
                this.Data = (this.Engine ?? dataSource.Engine).SecurityProvider.Decrypt(this.Value);
            }
            catch (Exception ex) when (!throwOnError)
            {
                LogManager.LogDebug(ex);
                this.Data = null;
            }
        }

        /// <summary>
        /// Reads the entry from <see cref="Data"/> and gives it the facts kept beside it;
        /// unless <paramref name="throwOnError"/>, a failure leaves Connection null.
        /// </summary>
        public void DeserializeData(bool throwOnError)
        {
            this.Connection = SerializationManager.LoadObjectFromString<Connection>(this.Data, throwOnError);

            if (this.Connection == null)
            {
                return;
            }

            this.Connection.ID = this.ConnectionID;
            this.Connection.RepositoryID = this.RepositoryID;
            this.Connection.SecurityGroup = this.SecurityGroup;
            this.Connection.IntelligentCacheAction = this.IntelligentCacheAction;
        }
    }
}
