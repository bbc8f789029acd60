/*
 * Exercises the SQLite data source directly, without GTK: saving, reloading and deleting an entry,
 * locking the file with a master key and removing the key again, and the password character check.
 * Each test gets its own new temporary folder. The "sub" folder inside it is not created by the
 * test, yet saving into it is expected to succeed.
 */
namespace Client.Tests.DataSources
{
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Xunit;

    public class SQLiteConnectionDataSourceTests
    {
        private static SQLiteConnectionDataSource NewDataSource()
            => new SQLiteConnectionDataSource { Database = Path.Combine(Directory.CreateTempSubdirectory("sqlite-tests").FullName, "sub", "Connections.db") };

        [Fact]
        public void SavedEntryComesBackWithItsFieldsAndDeleteRemovesIt()
        {
            var dataSource = NewDataSource();
            var entry = new Connection { Name = "web01", Group = @"Servers\Linux", ConnectionType = ConnectionType.WebBrowser, IsTemplate = true };

            // SaveConnection returns true for a new entry and false when the same entry is saved
            // again. The second save updates the row rather than adding one, so a single entry
            // named web02 is read back.
            Assert.True(dataSource.SaveConnection(entry));
            entry.Name = "web02";
            Assert.False(dataSource.SaveConnection(entry));

            var loaded = Assert.Single(dataSource.GetConnections());
            Assert.Equal((entry.ID, "web02", @"Servers\Linux", ConnectionType.WebBrowser, true), (loaded.ID, loaded.Name, loaded.Group, loaded.ConnectionType, loaded.IsTemplate));

            // Delete likewise returns true only the first time; a second delete of the same entry
            // returns false.
            Assert.True(dataSource.DeleteConnection(entry));
            Assert.False(dataSource.DeleteConnection(entry));
            Assert.Empty(dataSource.GetConnections());
        }

        [Fact]
        public void MasterKeyIsNeededToReadTheEntriesAgain()
        {
            var dataSource = NewDataSource();
            dataSource.SaveConnection(new Connection { Name = "secret" });
            dataSource.ChangeMasterKey("correct horse");

            var reopened = new SQLiteConnectionDataSource { Database = dataSource.Database };
            // A new instance that was never given the key still reports HasMasterKey, read from
            // the file.
            Assert.True(reopened.HasMasterKey);
            // The entry name must not appear in the raw file read as text, so the stored data is
            // not plain.
            Assert.DoesNotContain("secret", File.ReadAllText(dataSource.Database));
            // Without the key, reading fails with CryptographicException rather than returning an
            // empty list.
            Assert.Throws<CryptographicException>(() => reopened.GetConnections());
            Assert.False(reopened.OpenWithMasterKey("wrong"));
            Assert.True(reopened.OpenWithMasterKey("correct horse"));
            Assert.Equal("secret", reopened.GetConnections().Single().Name);

            // An empty key removes the master key, so a third instance reads the entry without any
            // key.
            reopened.ChangeMasterKey(string.Empty);
            Assert.Equal("secret", new SQLiteConnectionDataSource { Database = dataSource.Database }.GetConnections().Single().Name);
        }

        /// <summary>
        /// A quote or a semicolon makes a password invalid; a plain word passes.
        /// </summary>
        [Theory]
        [InlineData("plain", true)]
        [InlineData("it's", false)]
        [InlineData("a;b", false)]
        public void PasswordMayNotHoldForbiddenCharacters(string password, bool valid)
        {
            Assert.Equal(valid, SQLiteConnectionDataSource.ValidatePassword(password));
        }
    }
}
