/*
 * Round-trips entries through the .rdm export and import, checking when passwords are written and
 * that a key-protected export needs its key. It also builds a connection from .rdp text. All files
 * go to fresh temporary folders.
 */
namespace Client.Tests.Managers
{
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.Utils;
    using Xunit;

    /// <summary>
    /// The .rdm export and import and the .rdp import.
    /// </summary>
    public class ImportExportTests
    {
        [Fact]
        public void ExportedEntriesComeBackFromTheFileWithoutTheirPasswordsUnlessAsked()
        {
            var entry = new Connection { Name = "web01", Group = @"Servers\Web", ConnectionType = ConnectionType.WebBrowser, Host = "web01", HostPassword = "p1" };
            entry.Web.Password = "p2";
            var file = Path.Combine(Directory.CreateTempSubdirectory("rdm").FullName, "export.rdm");

            // Exports without credentials, and removeAllGroups strips the group, so the group
            // reads back as empty.
            ImportExportManager.ExportToRDMFile(file, new[] { entry }, false, false, false, false, removeAllGroups: true);
            var read = Assert.Single(ImportExportManager.ReadConnectionsFromRDMFile(file));
            // The ID, name and host survive the round trip.
            Assert.Equal((entry.ID, "web01", "web01", string.Empty), (read.ID, read.Name, read.Host, read.Group));
            Assert.Null(read.HostPassword);
            Assert.Null(read.Web.Password);
            // Exporting does not touch the passwords on the source entry.
            Assert.Equal("p1", entry.HostPassword);

            // With the first flag true, credentials are written, and the host password appears in
            // the XML.
            var withCredentials = ImportExportManager.ExportToRDMString(new[] { entry }, true, false, false, false);
            Assert.Contains("<HostPassword>p1</HostPassword>", withCredentials);
        }

        [Fact]
        public void ProtectedExportNeedsItsMasterKey()
        {
            var file = Path.Combine(Directory.CreateTempSubdirectory("rdm").FullName, "export.rdm");
            // Exports with a key given as a SecureString; the entry name no longer appears in the
            // file text.
            ImportExportManager.ExportToRDMFile(file, new[] { new Connection { Name = "secret entry" } }, true, false, false, false, "key".ToSecureString());

            Assert.DoesNotContain("secret entry", File.ReadAllText(file));
            Assert.Equal("secret entry", ImportExportManager.ReadConnectionsFromRDMFile(file, "key").Single().Name);
            // Reading with the wrong key throws a CryptographicException or a subclass of it.
            Assert.ThrowsAny<CryptographicException>(() => ImportExportManager.ReadConnectionsFromRDMFile(file, "wrong"));
        }

        [Fact]
        public void RemoteDesktopFileGivesHostPortUserAndDomain()
        {
            // "full address" gives host and port 3390, and "username" CORP\jane splits into domain
            // and user. The entry is typed RDPConfigured.
            var connection = ImportExportManager.BuildRDPConnection("full address:s:server01.example.com:3390\r\nusername:s:CORP\\jane\r\nscreen mode id:i:2\r\n");
            Assert.Equal((ConnectionType.RDPConfigured, "server01.example.com", 3390, "jane", "CORP"), (connection.ConnectionType, connection.Host, connection.HostPort, connection.HostUserName, connection.HostDomain));
        }
    }
}
