using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Microsoft.Data.Sqlite;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Entries kept in a local SQLite database file. Each entry is one row holding its XML; with a
    /// master key set, that XML is encrypted with a key derived from the master key, and the
    /// database cannot be read without it.
    /// </summary>
    [Serializable]
    public class SQLiteConnectionDataSource : BaseConnectionDataSource
    {
        /// <summary>
        /// The characters a master key cannot hold.
        /// </summary>
        public const string ForbiddenCharacters = "'\";";

        private const string MasterKeySaltName = "MasterKeySalt";
        private const string MasterKeyCheckName = "MasterKeyCheck";
        private const string MasterKeyCheckText = "MasterKeyCheck";
        private const string DataSourceSettingsName = "DataSourceSettings";
        private const int KeyIterations = 100000;

        private static readonly string[] Schema =
        {
            "CREATE TABLE IF NOT EXISTS Connections (ID TEXT PRIMARY KEY, Data TEXT NOT NULL, LastUpdate TEXT NOT NULL)",
            "CREATE TABLE IF NOT EXISTS DatabaseInfo (Name TEXT PRIMARY KEY, Value TEXT NOT NULL)",
            "CREATE TABLE IF NOT EXISTS Attachments (ConnectionID TEXT PRIMARY KEY, Data TEXT NOT NULL)",
        };

        private byte[] masterKey;

        /// <summary>
        /// The path of the database file; it may hold environment variables and "~".
        /// </summary>
        public string Database { get; set; }

        [XmlIgnore]
        public string DatabasePathExpanded
        {
            get
            {
                var path = Environment.ExpandEnvironmentVariables(this.Database ?? string.Empty);
                if (path.StartsWith("~/"))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), path.Substring(2));
                }

                return path;
            }
        }

        public override DataSourceType DataSourceType => DataSourceType.SQLite;

        /// <summary>
        /// True when the database is protected by a master key.
        /// </summary>
        [XmlIgnore]
        public bool HasMasterKey => this.ReadInfo(MasterKeySaltName) != null;

        public static bool ValidatePassword(string password)
            => password == null || password.IndexOfAny(ForbiddenCharacters.ToCharArray()) < 0;

        /// <summary>
        /// Sets, changes or (with an empty key) removes the master key, and rewrites every entry
        /// under the new key. The data source must be open with the current key.
        /// </summary>
        public void ChangeMasterKey(string newMasterKey)
        {
            if (!ValidatePassword(newMasterKey))
            {
                throw new ArgumentException(nameof(newMasterKey));
            }

            var connections = this.GetConnections();
            var settings = this.ReadInfo(DataSourceSettingsName) == null ? null : this.GetDataSourceSettings();
            var attachments = this.ReadAttachments();
            using var database = this.Open();
            using var transaction = database.BeginTransaction();
            this.Execute(database, "DELETE FROM DatabaseInfo WHERE Name IN ($salt, $check)", ("$salt", MasterKeySaltName), ("$check", MasterKeyCheckName));
            this.masterKey = null;
            if (!string.IsNullOrEmpty(newMasterKey))
            {
                var salt = RandomNumberGenerator.GetBytes(16);
                this.masterKey = DeriveKey(newMasterKey, salt);
                this.WriteInfo(database, MasterKeySaltName, Convert.ToBase64String(salt));
                this.WriteInfo(database, MasterKeyCheckName, this.Protect(MasterKeyCheckText));
            }

            foreach (var connection in connections)
            {
                this.Write(database, connection);
            }

            if (settings != null)
            {
                this.WriteInfo(database, DataSourceSettingsName, this.Protect(SerializationManager.SaveObjectToString(settings)));
            }

            foreach (var (id, content) in attachments)
            {
                this.WriteAttachment(database, id, content);
            }

            transaction.Commit();

            // Drops the freed pages, which still hold the entries as they were written before.
            this.Execute(database, "VACUUM");
        }

        /// <summary>
        /// Deletes the entry with the document kept beside it.
        /// </summary>
        public override bool DeleteConnection(Connection connection)
        {
            using var database = this.Open();
            this.Execute(database, "DELETE FROM Attachments WHERE ConnectionID = $id", ("$id", connection.ID.ToString()));
            return this.Execute(database, "DELETE FROM Connections WHERE ID = $id", ("$id", connection.ID.ToString())) > 0;
        }

        /// <summary>
        /// The settings kept in the database; the defaults until some are saved.
        /// </summary>
        public override DataSourceSettings GetDataSourceSettings()
        {
            var xml = this.ReadInfo(DataSourceSettingsName);
            return xml == null ? new DataSourceSettings() : SerializationManager.LoadObjectFromString<DataSourceSettings>(this.Unprotect(xml));
        }

        public override Connection[] GetConnections()
        {
            using var database = this.Open();
            using var command = database.CreateCommand();
            command.CommandText = "SELECT Data FROM Connections";
            using var reader = command.ExecuteReader();
            var connections = new List<Connection>();
            while (reader.Read())
            {
                connections.Add(SerializationManager.LoadObjectFromString<Connection>(this.Unprotect(reader.GetString(0))));
            }

            return connections.ToArray();
        }

        /// <summary>
        /// Opens the database with its master key: true when the key is right, or when the
        /// database has none.
        /// </summary>
        public bool OpenWithMasterKey(string masterKeyText)
        {
            var salt = this.ReadInfo(MasterKeySaltName);
            if (salt == null)
            {
                this.masterKey = null;
                return true;
            }

            this.masterKey = DeriveKey(masterKeyText ?? string.Empty, Convert.FromBase64String(salt));
            try
            {
                if (this.Unprotect(this.ReadInfo(MasterKeyCheckName)) == MasterKeyCheckText)
                {
                    return true;
                }
            }
            catch (CryptographicException)
            {
            }

            this.masterKey = null;
            return false;
        }

        public override void SaveDataSourceSettings(DataSourceSettings dataSourceSettings)
        {
            using var database = this.Open();
            this.WriteInfo(database, DataSourceSettingsName, this.Protect(SerializationManager.SaveObjectToString(dataSourceSettings)));
        }

        /// <summary>
        /// Saves the entry, and the file of a document handed over with it, kept beside it.
        /// </summary>
        public override bool? SaveConnection(Connection connection)
        {
            using var database = this.Open();
            if (connection.EmbeddedDataInfo?.Data != null)
            {
                this.WriteAttachment(database, connection.ID, connection.EmbeddedDataInfo.Data);
            }

            return this.Write(database, connection);
        }

        private List<(Guid Id, byte[] Content)> ReadAttachments()
        {
            using var database = this.Open();
            using var command = database.CreateCommand();
            command.CommandText = "SELECT ConnectionID, Data FROM Attachments";
            using var reader = command.ExecuteReader();
            var attachments = new List<(Guid, byte[])>();
            while (reader.Read())
            {
                attachments.Add((Guid.Parse(reader.GetString(0)), Convert.FromBase64String(this.Unprotect(reader.GetString(1)))));
            }

            return attachments;
        }

        private static byte[] DeriveKey(string masterKeyText, byte[] salt)
            => Rfc2898DeriveBytes.Pbkdf2(masterKeyText, salt, KeyIterations, HashAlgorithmName.SHA256, 32);

        private int Execute(SqliteConnection database, string sql, params (string Name, object Value)[] parameters)
        {
            using var command = database.CreateCommand();
            command.CommandText = sql;
            foreach (var (name, value) in parameters)
            {
                command.Parameters.AddWithValue(name, value);
            }

            return command.ExecuteNonQuery();
        }

        /// <summary>
        /// Opens the database file, creating it and its tables on first use.
        /// </summary>
        private SqliteConnection Open()
        {
            var directory = Path.GetDirectoryName(this.DatabasePathExpanded);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            var database = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = this.DatabasePathExpanded, Pooling = false }.ToString());
            database.Open();
            foreach (var statement in Schema)
            {
                this.Execute(database, statement);
            }

            return database;
        }

        private string Protect(string text)
        {
            if (this.masterKey == null)
            {
                return text;
            }

            var nonce = RandomNumberGenerator.GetBytes(AesGcm.NonceByteSizes.MaxSize);
            var plain = Encoding.UTF8.GetBytes(text);
            var cipher = new byte[plain.Length];
            var tag = new byte[AesGcm.TagByteSizes.MaxSize];
            using (var aes = new AesGcm(this.masterKey, tag.Length))
            {
                aes.Encrypt(nonce, plain, cipher, tag);
            }

            return Convert.ToBase64String(nonce.Concat(tag).Concat(cipher).ToArray());
        }

        private string ReadInfo(string name)
        {
            using var database = this.Open();
            using var command = database.CreateCommand();
            command.CommandText = "SELECT Value FROM DatabaseInfo WHERE Name = $name";
            command.Parameters.AddWithValue("$name", name);
            return command.ExecuteScalar() as string;
        }

        /// <summary>
        /// Reads a stored entry. Without the master key of a protected database this throws.
        /// </summary>
        private string Unprotect(string data)
        {
            var salt = this.masterKey == null ? this.ReadInfo(MasterKeySaltName) : null;
            if (this.masterKey == null)
            {
                if (salt != null)
                {
                    throw new CryptographicException(Properties.MsgResources.TheMasterPasswordIsRequired);
                }

                return data;
            }

            var bytes = Convert.FromBase64String(data);
            var nonceSize = AesGcm.NonceByteSizes.MaxSize;
            var tagSize = AesGcm.TagByteSizes.MaxSize;
            var plain = new byte[bytes.Length - nonceSize - tagSize];
            using (var aes = new AesGcm(this.masterKey, tagSize))
            {
                aes.Decrypt(bytes.AsSpan(0, nonceSize), bytes.AsSpan(nonceSize + tagSize), bytes.AsSpan(nonceSize, tagSize), plain);
            }

            return Encoding.UTF8.GetString(plain);
        }

        private void WriteInfo(SqliteConnection database, string name, string value)
            => this.Execute(database, "INSERT INTO DatabaseInfo (Name, Value) VALUES ($name, $value) ON CONFLICT(Name) DO UPDATE SET Value = excluded.Value", ("$name", name), ("$value", value));

        /// <summary>
        /// Inserts or replaces the row of the entry; true when it was new.
        /// </summary>
        private bool Write(SqliteConnection database, Connection connection)
        {
            var isNew = !this.Exists(database, connection.ID);
            this.Execute(
                database,
                "INSERT INTO Connections (ID, Data, LastUpdate) VALUES ($id, $data, $update) ON CONFLICT(ID) DO UPDATE SET Data = excluded.Data, LastUpdate = excluded.LastUpdate",
                ("$id", connection.ID.ToString()),
                ("$data", this.Protect(SerializationManager.SaveObjectToString(connection))),
                ("$update", DateTime.UtcNow.ToString("o")));
            return isNew;
        }

        private bool Exists(SqliteConnection database, Guid id)
        {
            using var command = database.CreateCommand();
            command.CommandText = "SELECT COUNT(*) FROM Connections WHERE ID = $id";
            command.Parameters.AddWithValue("$id", id.ToString());
            return (long)command.ExecuteScalar() > 0;
        }

        [XmlIgnore]
        public override bool SupportMasterKey => true;

        /// <summary>
        /// Opens the database. A database protected by a master key asks for it until it is
        /// given right; when the user cancels, or no one can be asked, it stays closed.
        /// </summary>
        public override void Login()
        {
            this.UserCancelled = false;
            if (this.masterKey == null && this.HasMasterKey)
            {
                while (true)
                {
                    var key = ThreadManager.CanPromptFromCurrentThread ? UIService.ShowLoginPassword($"{Properties.UIResources.gbMasterKey} - {this.Name}", ImageResources.RibbonChangePasswordLarge) : null;
                    if (key == null)
                    {
                        this.UserCancelled = true;
                        this.IsLogged = false;
                        return;
                    }

                    if (this.OpenWithMasterKey(key))
                    {
                        break;
                    }

                    UIService.ShowErrorMessage(Properties.MsgResources.TheMasterKeyIsInvalid, false);
                }
            }

            base.Login();
        }

        /// <summary>
        /// Closes the database; a protected one asks for its master key again at the next login.
        /// </summary>
        public override void Logoff(bool resetCredentials = true)
        {
            this.masterKey = null;
            base.Logoff(resetCredentials);
        }

        protected override AttachmentSubDataSource CreateAttachmentSubDataSource() => new SQLiteAttachmentSubDataSource();

        /// <summary>
        /// The content kept for the entry (a document's file), protected like the entries; null
        /// when none is kept.
        /// </summary>
        internal byte[] ReadAttachment(Guid id)
        {
            using var database = this.Open();
            using var command = database.CreateCommand();
            command.CommandText = "SELECT Data FROM Attachments WHERE ConnectionID = $id";
            command.Parameters.AddWithValue("$id", id.ToString());
            return command.ExecuteScalar() is string data ? Convert.FromBase64String(this.Unprotect(data)) : null;
        }

        internal void WriteAttachment(Guid id, byte[] content)
        {
            using var database = this.Open();
            this.WriteAttachment(database, id, content);
        }

        private void WriteAttachment(SqliteConnection database, Guid id, byte[] content)
        {
            this.Execute(
                database,
                "INSERT INTO Attachments (ConnectionID, Data) VALUES ($id, $data) ON CONFLICT(ConnectionID) DO UPDATE SET Data = excluded.Data",
                ("$id", id.ToString()),
                ("$data", this.Protect(Convert.ToBase64String(content))));
        }
    }
}
