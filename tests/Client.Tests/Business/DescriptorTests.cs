/*
 * Drives the entry type registries through their static services. It checks which descriptors and
 * connectors are registered and how a connector picks embedded or external from the open mode. It
 * also covers how entries export to HTML, XML and CSV, and how hosts, user names and private keys
 * are stored and resolved. The remaining tests cover how tools build their commands, how the
 * security score follows the data source settings and how a second-factor code is checked. The
 * policy and data source tests change shared static state and restore it in finally blocks.
 */
namespace Client.Tests.Business
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.Connectors;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using KeeperSecurity.Vault;
    using Xunit;

    /// <summary>
    /// The entry types of 001/Business through their registries: catalogue, opening, overview and
    /// export, host mapping, tools, security score and second factor.
    /// </summary>
    [Collection("Gtk")]
    public class DescriptorTests
    {
        [Fact]
        public void RegistriesListEveryDescriptorEachTypeWithItsConnector()
        {
            var types = ConnectionTypeService.Descriptors.Select(d => d.GetType()).ToArray();
            Assert.Contains(typeof(WebBrowserConnectionTypeDescriptor), types);
            Assert.Contains(typeof(CyberArkDashboardConnectionTypeDescriptor), types);
            Assert.Contains(typeof(NativePortForwardConnectionTypeDescriptor), types);
            // Reflection lists every class of the descriptor's assembly that can be assigned to
            // ConnectionConnectorDescriptor. IsAssignableFrom is also true for that type itself,
            // so it is counted among the 56.
            var connectorClasses = typeof(ConnectionConnectorDescriptor).Assembly.GetTypes().Where(t => typeof(ConnectionConnectorDescriptor).IsAssignableFrom(t)).ToArray();
            Assert.Equal(56, connectorClasses.Length);
            // The registry and reflection must name the same set of classes. Distinct lets one
            // connector class serve several entry types, and ordering by name makes the comparison
            // independent of registration order.
            Assert.Equal(connectorClasses.OrderBy(t => t.Name), ConnectionTypeService.ConnectorDescriptors.Select(c => c.GetType()).Distinct().OrderBy(t => t.Name));
            // The lookup goes by the entry's ConnectionType, and the connector found points back
            // to its type descriptor.
            var web = ConnectionTypeService.FindConnectorDescriptor(new Connection { ConnectionType = ConnectionType.WebBrowser });
            Assert.IsType<WebBrowserConnectionConnectorDescriptor>(web);
            Assert.IsType<WebBrowserConnectionTypeDescriptor>(web.Descriptor);

            // These counts pin the size of each registry, so adding or removing a descriptor means
            // changing the number here.
            Assert.Equal(17, DataEntryConnectionTypeService.Descriptors.Length);
            var bank = DataEntryConnectionTypeService.Find(DataEntryConnectionType.Bank, null);
            Assert.Equal("Bank", bank.NameID);
            Assert.Equal(DataEntryCategory.Company, bank.Category);
            Assert.Equal(20, DocumentTypeService.Descriptors.Length);
            Assert.Equal(3, ContactTypeService.Descriptors.Length);
            Assert.Equal(10, SessionToolTypeManager.Descriptors.Length);
            Assert.IsType<ApiKeyCredentialResolverConnectionTypeDescriptor>(CredentialTypeManager.Find(CredentialResolverConnectionType.ApiKey, null));
            Assert.Contains(TwoFactorService.Descriptors, d => d is AzureMFATwoFactorDescriptor);
        }

        [Fact]
        public void TheFreeEditionDoesNotOfferTheTypesExcludedFromIt()
        {
            // The assertions below depend on the test process running as the free edition.
            Assert.True(RegistrationService.IsFreeEdition);
            // AvailableDescriptors leaves out the types excluded from the free edition: CyberArk
            // PSM is gone while the web browser stays.
            Assert.DoesNotContain(ConnectionTypeService.AvailableDescriptors, d => d is CyberArkPSMConnectionTypeDescriptor);
            Assert.Contains(ConnectionTypeService.AvailableDescriptors, d => d is WebBrowserConnectionTypeDescriptor);
        }

        /// <summary>
        /// Each row gives the entry type, the open mode, the entry's OpenEmbedded flag and the
        /// expected placement, with null when no connector is created. Web browser External with
        /// the flag on gives external, so the mode wins over the flag. Azure Blob Storage External
        /// with the flag off stays embedded, Citrix Embedded gives external, and Ftp Display
        /// creates no connector.
        /// </summary>
        [Theory]
        [InlineData(ConnectionType.WebBrowser, OpenConnectionMode.Normal, true, "embedded")]
        [InlineData(ConnectionType.WebBrowser, OpenConnectionMode.External, true, "external")]
        [InlineData(ConnectionType.WebBrowser, OpenConnectionMode.Display, true, "embedded")]
        [InlineData(ConnectionType.FileExplorer, OpenConnectionMode.Preconnect, true, "external")]
        [InlineData(ConnectionType.FileExplorer, OpenConnectionMode.InternalApp, false, "embedded")]
        [InlineData(ConnectionType.AzureBlobStorage, OpenConnectionMode.External, false, "embedded")]
        [InlineData(ConnectionType.AppleRemoteDesktop, OpenConnectionMode.ExternalApplication, true, "external")]
        [InlineData(ConnectionType.Citrix, OpenConnectionMode.Embedded, true, "external")]
        [InlineData(ConnectionType.Ftp, OpenConnectionMode.Display, false, null)]
        [InlineData(ConnectionType.RDPConfigured, OpenConnectionMode.Normal, true, "embedded")]
        [InlineData(ConnectionType.RDPConfigured, OpenConnectionMode.External, true, "external")]
        public void TheConnectorFollowsTheOpenMode(ConnectionType type, OpenConnectionMode mode, bool openEmbedded, string expected)
        {
            // SubMode is set to FTPS on every row, whatever the type.
            var connection = new Connection { ConnectionType = type, OpenEmbedded = openEmbedded, SubMode = (int)FtpProtocolMode.FTPS };
            var connector = ConnectionTypeService.FindConnectorDescriptor(connection).CreateConnector(connection, mode);
            Assert.Equal(expected, connector == null ? null : connector.Embedded ? "embedded" : "external");
            // When a connector exists, Connect must report the entry's own ID. Without one, the ??
            // falls back to that same ID, so the assert passes.
            Assert.Equal(connection.ID.ToString(), connector?.Connect(connection).OriginalConnectionID ?? connection.ID.ToString());
        }

        [Fact]
        public void ADocumentOpensThroughItsDocumentType()
        {
            var document = new Connection { ConnectionType = ConnectionType.Document, OpenEmbedded = true };
            document.Document.DocumentType = DocumentConnectionType.RichText;
            // A document entry goes through the general connector registry, and the open mode
            // decides the placement: Display gives embedded and ExternalWindow gives external.
            var descriptor = ConnectionTypeService.FindConnectorDescriptor(document);
            Assert.True(descriptor.CreateConnector(document, OpenConnectionMode.Display).Embedded);
            Assert.False(descriptor.CreateConnector(document, OpenConnectionMode.ExternalWindow).Embedded);
            Assert.IsType<TextEditorDocumentTypeDescriptor>(DocumentTypeService.Find(DocumentConnectionType.TextEditor, null));
        }

        [Fact]
        public void OverviewOfACredentialEntryAndOfABankEntry()
        {
            var credential = new Connection { Name = "Cloud API", ConnectionType = ConnectionType.Credential };
            credential.Credentials.CredentialType = CredentialResolverConnectionType.ApiKey;
            credential.Credentials.APIID = "client-42";
            credential.Credentials.APIKey = "s3cret-key";
            var bank = BankEntry();
            // Advanced mode puts the secret fields into the page.
            var parameters = new HtmlExportParameters { Mode = HtmlExportMode.Advanced };

            var html = HtmlExportManager.Export(new[] { credential, bank }.ToList(), "Export", parameters);

            Assert.Contains("client-42", html);
            // Secrets never appear in plain text, only as the base64 of their UTF-8 bytes; the API
            // key and the bank PIN both follow this rule.
            Assert.DoesNotContain("s3cret-key", html);
            Assert.Contains(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("s3cret-key")), html);
            Assert.Contains("First Bank", html);
            Assert.Contains(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("4321")), html);
            Assert.Contains("Data (", html);

            // With an export password, the secrets are encrypted and decrypted in the page by
            // decryptText, so even the base64 form of the PIN is absent.
            var encrypted = HtmlExportManager.Export(new[] { bank }.ToList(), "Bank", new HtmlExportParameters { Mode = HtmlExportMode.Advanced, Password = "export" });
            Assert.Contains("decryptText(", encrypted);
            Assert.DoesNotContain(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("4321")), encrypted);
        }

        [Fact]
        public void APasswordIsRevealedOnlyWhenAllowed()
        {
            var web = new Connection { Name = "Site", ConnectionType = ConnectionType.DataEntry };
            web.DataEntry.ConnectionTypeInfos = new[] { new DataEntryConnectionTypeInfo { DataEntryConnectionType = DataEntryConnectionType.Web } };
            web.DataEntry.WebUserName = "me";
            web.DataEntry.WebPassword = "pw1";
            var descriptor = DataEntryConnectionTypeService.Find(DataEntryConnectionType.Web, null);
            // ExportToHtml returns overview rows; the password row's CanReveal follows the reveal
            // policy.
            var rows = descriptor.ExportToHtml(web, new HtmlExportParameters { Mode = HtmlExportMode.Advanced });
            Assert.True(rows.OfType<OverviewRowPassword>().Single().CanReveal);
            Assert.Equal("me", rows.Single(r => r.ClassName == "UserName").Value);

            var software = new Connection { ConnectionType = ConnectionType.DataEntry };
            software.DataEntry.SoftwareSerials = "AAAA-1111";
            // With SoftwareHidden on, the serial keyword row is dropped even in Advanced mode.
            // With it off, the row appears even with default parameters.
            software.DataEntry.SoftwareHidden = DefaultBoolean.True;
            var softwareDescriptor = DataEntryConnectionTypeService.Find(DataEntryConnectionType.Software, null);
            Assert.DoesNotContain(softwareDescriptor.ExportToHtml(software, new HtmlExportParameters { Mode = HtmlExportMode.Advanced }), r => r is OverviewRowKeyword);
            software.DataEntry.SoftwareHidden = DefaultBoolean.Off;
            Assert.Equal(new[] { "AAAA-1111" }, softwareDescriptor.ExportToHtml(software, new HtmlExportParameters()).OfType<OverviewRowKeyword>().Single().Keywords);

            // The policy is shared static state, so it is reset in finally.
            PolicyManager.Policy.DisableRevealPassword = true;
            try
            {
                Assert.False(descriptor.ExportToHtml(web, new HtmlExportParameters()).OfType<OverviewRowPassword>().Single().CanReveal);
                // With revealing disabled, the XML export leaves the password out.
                Assert.DoesNotContain("pw1", descriptor.ExportToXml(web));
                // The CSV row has three values with the user name first, and none of them is the
                // password.
                Assert.Equal(new[] { "me", null, string.Empty }, descriptor.GetCsvValues(web));
            }
            finally
            {
                PolicyManager.Policy.DisableRevealPassword = false;
            }
        }

        [Fact]
        public void DataEntriesExportToXmlAndCsv()
        {
            var bank = BankEntry();
            var bankDescriptor = DataEntryConnectionTypeService.Find(DataEntryConnectionType.Bank, null);
            // The XML export keeps the PIN as plain text in a BankPin element, unlike the HTML
            // page.
            var xml = XElement.Parse(bankDescriptor.ExportToXml(bank));
            Assert.Equal("4321", xml.Element("BankPin").Value);
            // CSV columns and values must line up one to one.
            Assert.Equal(bankDescriptor.GetCsvColumns(bank).Length, bankDescriptor.GetCsvValues(bank).Length);

            var door = new Connection { ConnectionType = ConnectionType.DataEntry };
            door.DataEntry.ConnectionTypeInfos = new[] { new DataEntryConnectionTypeInfo { DataEntryConnectionType = DataEntryConnectionType.DoorEntryCode } };
            door.DataEntry.DoorCodeValues = new[] { new DataEntryDoorCodeValue { DoorLocation = "Front", DoorCode = "1" }, new DataEntryDoorCodeValue { DoorLocation = "Back", DoorCode = "2" } };
            var doorDescriptor = DataEntryConnectionTypeService.Find(DataEntryConnectionType.DoorEntryCode, null);
            // Door codes are flattened into numbered pairs starting at 1, location before code, in
            // list order: two codes give four columns.
            Assert.Equal(new[] { "DoorLocation1", "DoorCode1", "DoorLocation2", "DoorCode2" }, doorDescriptor.GetCsvColumns(door));
            Assert.Equal(new[] { "Front", "1", "Back", "2" }, doorDescriptor.GetCsvValues(door));
            // The XML holds one Code element per door code.
            Assert.Equal(2, XElement.Parse(doorDescriptor.ExportToXml(door)).Descendants("Code").Count());

            var note = new Connection { ConnectionType = ConnectionType.DataEntry };
            note.DataEntry.SecureNoteType = SecureNoteType.RichText;
            // The font table is dropped, \par becomes a newline and the hex escape \'e9 becomes é,
            // so the text reads "Hello", a newline, then "café".
            note.DataEntry.SecureNoteRtf = @"{\rtf1\ansi{\fonttbl\f0 Arial;}\f0 Hello\par caf\'e9}";
            var noteDescriptor = DataEntryConnectionTypeService.Find(DataEntryConnectionType.SecureNote, null);
            // The secure note type is found directly, and its export is a single row holding the
            // plain text.
            Assert.Equal("Hello\ncafé", noteDescriptor.ExportToHtml(note, new HtmlExportParameters()).Single().Value);
        }

        /// <summary>
        /// If the host names port 443, the scheme is https and the port is dropped; any other port
        /// keeps http and the port. ForceHttps turns http into https, and a full URL passes through
        /// unchanged.
        /// </summary>
        [Theory]
        [InlineData("https://site/", false, "https://site/")]
        [InlineData("http://site", true, "https://site")]
        [InlineData("srv:443", false, "https://srv")]
        [InlineData("srv:8080", false, "http://srv:8080")]
        public void AWebEntryTakesItsUrlFromTheHost(string host, bool forceHttps, string expected)
        {
            var connection = new Connection { ConnectionType = ConnectionType.WebBrowser };
            connection.Web.ForceHttps = forceHttps;
            ConnectionTypeService.Find(connection).SetHost(connection, host);
            Assert.Equal(expected, connection.WebBrowserUrl);
        }

        [Fact]
        public void EachTypeKeepsItsHostAndCredentialsInItsOwnSettings()
        {
            var portForward = new Connection { ConnectionType = ConnectionType.PortForward };
            var descriptor = ConnectionTypeService.Find(portForward);
            // Only the host part, "gateway", goes to Terminal.Host. GetHostWithPort joins it with
            // the stored port again to give "gateway:2222".
            descriptor.SetHostWithPort(portForward, "gateway:2222");
            descriptor.SetHostUserName(portForward, "admin");
            Assert.Equal("gateway", portForward.Terminal.Host);
            Assert.Equal("gateway:2222", ConnectionTypeService.GetHostWithPort(portForward));
            Assert.Equal("admin", ConnectionTypeService.GetHostUserName(portForward, false));

            var deskRoll = new Connection { ConnectionType = ConnectionType.DeskRoll };
            ConnectionTypeService.Find(deskRoll).SetHostUserName(deskRoll, "support");
            Assert.Equal("support", ConnectionTypeService.GetHostUserName(deskRoll, false));

            var boxNet = new Connection { ConnectionType = ConnectionType.BoxNetFile };
            // With UseMyAccountSettings, the user name comes from the data source user settings
            // and not from the entry.
            boxNet.BoxNet.UseMyAccountSettings = true;
            DataSourceService.UserSettings.BoxNetUsername = "mine";
            Assert.Equal("mine", ConnectionTypeService.GetHostUserName(boxNet, false));

            var web = (WebBrowserConnectionTypeDescriptor)ConnectionTypeService.Find(ConnectionType.WebBrowser);
            // Each of the three browser names must resolve to installation path info.
            Assert.All(new[] { WebBrowserConnectionTypeDescriptor.FIREFOX_APPLICATION_NAME, WebBrowserConnectionTypeDescriptor.GOOGLE_CHROME_APPLICATION_NAME, WebBrowserConnectionTypeDescriptor.SAFARI_APPLICATION_NAME },
                name => Assert.NotNull(ConnectionTypeService.FindInstallationPathInfo(web, name)));
        }

        [Fact]
        public void APortForwardTakesThePrivateKeyOfTheLinkedEntry()
        {
            var key = new Connection { Name = "Key", ConnectionType = ConnectionType.PrivateKey };
            key.Credentials.CredentialType = CredentialResolverConnectionType.PrivateKey;
            // The key entry holds the key text itself and an override user name.
            key.Credentials.PrivateKeyType = PrivateKeySource.Data;
            key.Credentials.PrivateKeyData = "-----BEGIN KEY-----";
            key.Credentials.PrivateKeyOverrideUsername = "deploy";
            var portForward = new Connection { ConnectionType = ConnectionType.PortForward, PrivateKeyConnectionID = key.ID.ToString() };
            // The port forward takes its key from another entry, which it names by the ID string.
            portForward.Terminal.PrivateKeyType = PrivateKeySource.Connection;
            var previous = DataSourceService.DataSource;
            // The linked entry is looked up in the current data source, so one holding both
            // entries is installed and loaded before resolving.
            DataSourceService.DataSource = new ListDataSource(key, portForward);
            try
            {
                DataSourceService.DataSource.Engine.Load();
                var privateKey = ConnectionTypeManager.GetPrivateKey(portForward, true);
                Assert.Equal("-----BEGIN KEY-----", privateKey.PrivateKeyData);
                // After resolving, the port forward's user name reads the key entry's override
                // user name.
                Assert.Equal("deploy", portForward.HostUserName);
                // ResolvePrivateKey needs only the link ID on the entry.
                Assert.Equal("-----BEGIN KEY-----", PrivateKeyManager.ResolvePrivateKey(new Connection { PrivateKeyConnectionID = key.ID.ToString() }).PrivateKeyData);
            }
            finally
            {
                DataSourceService.DataSource = previous;
            }
        }

        [Fact]
        public void ToolsGiveTheirQuickScriptAndRunTheirCommand()
        {
            var script = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ps1");
            File.WriteAllText(script, "Get-Process");
            var tool = new Connection();
            // The script path is quoted and followed by -Verbose. The quick script message gives
            // the file's content as its command line and the rest as its arguments.
            tool.PowerShell.Command = $"\"{script}\" -Verbose";
            tool.PowerShell.NoExit = true;
            var message = SessionToolTypeService.Find(SessionToolConnectionType.PowerShellLocal, null).GetQuickScriptMessage(tool);
            Assert.Equal("Get-Process", message.CommandLine);
            Assert.Equal("-Verbose", message.Arguments);
            Assert.True(message.KeepOpen);
            File.Delete(script);

            // The command line "exit 3" is run; the test waits up to ten seconds and expects exit
            // code 3 from the process.
            var result = new CommandLineSessionToolRunner().Execute(new Connection { CommandLine = "exit 3" }, null);
            Assert.True(result.Process.WaitForExit(10000));
            Assert.Equal(3, result.Process.ExitCode);
        }

        [Fact]
        public void TheSecurityScoreComesFromTheDataSourceSettings()
        {
            // These settings must score 70 out of a maximum of 80, which rates as Optimal.
            var settings = new DataSourceSettings { DisablePasswordVariable = true, PasswordStrengthMethod = PasswordStrengthCalculator.ZXCvbn, CheckMinimalVersion = true, RDMMinimalVersion = "1" };
            var info = SecurityDashboardService.GetSecurityDashboardInfo(settings);
            Assert.Equal(70, info.TotalScore);
            Assert.Equal(80, info.TotalScoreMax);
            Assert.Equal(SecurityDashboardLevelResult.Optimal, info.SecurityDashboardLevelResult);

            // Legacy security, together with allowing the password variable again, drops the level
            // to Deficient.
            settings.UseLegacySecurity = true;
            settings.DisablePasswordVariable = false;
            info = SecurityDashboardService.GetSecurityDashboardInfo(settings);
            Assert.Equal(SecurityDashboardLevelResult.Deficient, info.SecurityDashboardLevelResult);
            var html = SecurityDashboardService.ExportToHtml(info);
            // The exported page draws the score with a CSS conic gradient and lists the weakness
            // message HTML-encoded.
            Assert.Contains("conic-gradient(", html);
            Assert.Contains(System.Net.WebUtility.HtmlEncode(Daldevel.RemoteDesktopManager.Properties.MsgResources.SecurityWeakness_AllowDataSourcePasswordVariable), html);
        }

        [Fact]
        public void ASecondFactorCodeMustBeTheCurrentCodeOfItsKey()
        {
            var info = new TwoFactorInfo { AuthenticationType = TwoFactorAuthenticationType.AzureMFA, Key = GoogleAuthenticatorManager.GenerateSecret() };
            // The code is computed from the fresh key at this moment, so server mode must accept
            // it.
            info.ValidationCode = GoogleAuthenticatorManager.GetPassword(info.Key);
            Assert.True(TwoFactorManager.ValidateServerMode(info));
            // Picking 111111 when the current code is 000000, and 000000 otherwise, guarantees a
            // wrong code.
            info.ValidationCode = info.ValidationCode == "000000" ? "111111" : "000000";
            Assert.False(TwoFactorManager.ValidateServerMode(info));
            Assert.False(TwoFactorManager.ValidateDataSourceMode(info, null));

            var azure = (AzureMFATwoFactorDescriptor)TwoFactorService.Find(TwoFactorAuthenticationType.AzureMFA);
            // InitializeServerMode stores the account name in the info.
            azure.InitializeServerMode("user@example.com", info, null);
            Assert.Equal("user@example.com", info.AccountName);
            azure.Initialize("user@example.com");
            // Configure with an empty GUID must succeed.
            Assert.True(azure.Configure(info, null, Guid.Empty));
        }

        [Fact]
        public void AKeeperRecordGivesItsPrivateKeyAndOneTimeCode()
        {
            var record = new TypedRecord { Title = "Server" };
            // The empty label leaves the Name to match; "SSH Key" is found by "ssh key", so the
            // field name match ignores case.
            record.Custom.Add(new TypedField { Name = "SSH Key", FieldLabel = "", Value = "a2V5" });
            // The one-time code comes from the otpauth URI of the oneTimeCode field, including its
            // secret and digits=8.
            record.Fields.Add(new TypedField { FieldName = "oneTimeCode", Value = "otpauth://totp/Me?secret=JBFHX9CSUMMI2IFV&digits=8" });
            var keeper = new KeeperLoginRecord(record);
            var key = keeper.GetPrivateKey(new CredentialsConnection { KeeperPrivateKeyCustomFieldName = "ssh key" });
            Assert.Equal("a2V5", key.PrivateKeyData);
            // The field value is taken as base64 key data.
            Assert.Equal(PrivateKeySource.PrivateKeyBase64, key.PrivateKeyType);
            Assert.Equal("JBFHX9CSUMMI2IFV", keeper.OTPInfo.Secret);
            Assert.Equal(8, keeper.OTPInfo.Digits);
        }

        private static Connection BankEntry()
        {
            var bank = new Connection { Name = "Savings", ConnectionType = ConnectionType.DataEntry };
            bank.DataEntry.ConnectionTypeInfos = new[] { new DataEntryConnectionTypeInfo { DataEntryConnectionType = DataEntryConnectionType.Bank } };
            bank.DataEntry.BankName = "First Bank";
            bank.DataEntry.BankAccountNumber = "12-345";
            bank.DataEntry.BankPin = "4321";
            return bank;
        }

        /// <summary>
        /// A minimal data source that returns a fixed list of entries, reporting itself as SQLite.
        /// </summary>
        private sealed class ListDataSource : BaseConnectionDataSource
        {
            private readonly Connection[] connections;

            public ListDataSource(params Connection[] connections) => this.connections = connections;

            public override DataSourceType DataSourceType => DataSourceType.SQLite;

            public override Connection[] GetConnections() => this.connections;
        }
    }
}
