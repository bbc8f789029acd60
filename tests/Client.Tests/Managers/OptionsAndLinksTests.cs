namespace Client.Tests.Managers
{
    using System;
    using System.IO;
    using System.Linq;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Business.Options;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Xunit;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// The options files, rdm:// links and the texts of the program, as the
    /// running program uses them.
    /// </summary>
    [Collection("Gtk")]
    public class OptionsAndLinksTests
    {
        private readonly GtkProgram program;

        public OptionsAndLinksTests(GtkProgram program) => this.program = program;

        [Fact]
        public void OptionsAreSavedToTheirFilesAndReadBack()
        {
            var sqlite = Assert.IsType<SQLiteConnectionDataSource>(DataSourceService.DataSource);
            Assert.Equal(Path.Combine(FileService.LocalApplicationDirectory, "Connections.db"), sqlite.Database);
            Assert.True(File.Exists(sqlite.Database));

            // The refresh tokens are cleared first, so the single token added here is the only one
            // saved.
            OptionManager.Options.MRUMaxItem = 25;
            OptionManager.OptionExtension.LucidRefreshTokens.Clear();
            LucidManager.AddRefreshToken("Jane", "token-1");
            OptionManager.SaveOptions();
            OptionManager.SaveOptionsSensitive();
            // Gives the device key, creating it if there is none. The reload must return the same
            // key.
            var deviceKey = LucidManager.GetOrSetDeviceKey();

            Assert.Contains("<MRUMaxItem>25</MRUMaxItem>", File.ReadAllText(FileService.CurrentOptionFileName));
            // Only set values reach the file; the saved options have no TrayiconIncludeRestore
            // element.
            Assert.DoesNotContain("TrayiconIncludeRestore", File.ReadAllText(FileService.CurrentOptionFileName));
            OptionService.LoadOptions();
            OptionService.LoadOptionsSensitive();

            Assert.Equal(25, OptionManager.Options.MRUMaxItem);
            // The token saved under "Jane" is found with "jane", so the lookup ignores case.
            Assert.Equal("token-1", LucidManager.GetRefreshToken("jane"));
            Assert.Equal(deviceKey.Key, LucidManager.GetDeviceKey().Key);
            Assert.Equal(sqlite.ID, Assert.Single(OptionManager.OptionSensitive.DataSources).ID);
            // Saving the default options again keeps MRUMaxItem at 25 from reaching other tests.
            OptionManager.LoadDefaultOption();
            OptionManager.SaveOptions();
        }

        [Fact]
        public void OptionsFilesThatDoNotLoadAreKeptAsideAndTheDefaultsUsed()
        {
            // The data sources are written first, so that they come back with their IDs.
            OptionManager.SaveOptionsSensitive();
            // The first file holds the options and the second the sensitive options, as the broken
            // contents below show. Each file's contents, or null when it was missing, are kept for
            // the finally block.
            var files = new[] { FileService.CurrentOptionFileName, FileService.DefaultConfigurationFileName };
            var contents = files.Select(file => File.Exists(file) ? File.ReadAllText(file) : null).ToArray();
            var broken = new[] { "<Options>\n  <MRUMaxItem>2", "<OptionSensitive>\n  <DataSources" };
            // MRUMaxItem is set to 25 before the broken load, so the 10 read afterwards can only
            // be the default.
            OptionManager.Options.MRUMaxItem = 25;
            try
            {
                File.WriteAllText(files[0], broken[0]);
                File.WriteAllText(files[1], broken[1]);
                OptionService.LoadOptions();
                OptionService.LoadOptionsSensitive();

                Assert.Equal(10, OptionManager.Options.MRUMaxItem);
                Assert.IsType<SQLiteConnectionDataSource>(Assert.Single(OptionManager.OptionSensitive.DataSources));
                // Each file that fails to load is kept with ".bak" added to its name, with its
                // broken contents unchanged.
                Assert.Equal(broken, files.Select(file => File.ReadAllText(file + ".bak")));
            }
            finally
            {
                for (var i = 0; i < files.Length; i++)
                {
                    if (contents[i] == null)
                    {
                        // A file that did not exist before the test is deleted instead of being
                        // written back, and then both files are loaded again.
                        File.Delete(files[i]);
                    }
                    else
                    {
                        File.WriteAllText(files[i], contents[i]);
                    }
                }

                OptionService.LoadOptions();
                OptionService.LoadOptionsSensitive();
            }
        }

        [Fact]
        public void LinkGivenToTheProgramNamesTheEntryToShow()
        {
            var entry = new Connection { Name = "web01", Group = "Servers", ConnectionType = ConnectionType.WebBrowser };
            DataSourceService.DataSource.SaveConnection(entry);
            try
            {
                // The link names the action, the data source and the entry. Repository is empty
                // for this SQLite data source.
                var link = ProtocolHandlerManager.GenerateUri(entry, ProtocolHandlerAction.Edit);
                Assert.Equal($"rdm://edit?DataSource={DataSourceService.DataSource.ID}&Repository=&Session={entry.ID}", link);

                // Process returns null and opens nothing. It only fills AutoOpenManager, which the
                // window reads later.
                Assert.Null(ProtocolHandlerManager.Process(link));
                Assert.Equal(ProtocolHandlerAction.Edit, AutoOpenManager.Action);
                Assert.Equal(DataSourceService.DataSource.ID, AutoOpenManager.DataSourceID);
                Assert.Equal(new[] { entry.ID }, AutoOpenManager.ConnectionIDs);

                var selected = this.program.Run(() =>
                {
                    UIManager.FrmMain.RefreshView(true);
                    ((Client.Windows.MainWindow)UIManager.FrmMain).SelectConnection(AutoOpenManager.ConnectionIDs[0]);
                    return UIManager.FrmMain.TreeSource.CurrentConnection?.ID;
                });
                Assert.Equal(entry.ID, selected);

                // Once the window shows, the program does what the link says: here, edit.
                var edited = this.program.Run(() =>
                {
                    string title = null;
                    // The editor handler must be registered before RunStartAction; it records the
                    // title and cancels.
                    Ui.WhenShown<Client.Windows.ConnectionEditorWindow>(editor => { title = editor.Title; editor.Respond(Gtk.ResponseType.Cancel); });
                    ActionManager.RunStartAction();
                    return title;
                });
                Assert.Equal("web01", edited);

                // The command line of the Advanced page names the entry to select as a link does.
                Program.ProcessArguments(new[] { $"/DataSource:{DataSourceService.DataSource.ID}", "/Repository:", $"/Session:{entry.ID}" });
                Assert.Equal((ProtocolHandlerAction.Select, DataSourceService.DataSource.ID, entry.ID), (AutoOpenManager.Action, AutoOpenManager.DataSourceID, AutoOpenManager.ConnectionIDs.Single()));
            }
            finally
            {
                // The action and IDs are reset, so no later start of the window acts on this link.
                AutoOpenManager.Action = ProtocolHandlerAction.None;
                AutoOpenManager.ConnectionIDs = Array.Empty<Guid>();
                DataSourceService.DataSource.DeleteConnection(entry);
            }
        }

        [Fact]
        public void LinkFieldsFollowTheirPrecedenceAndUnknownLinksAreIgnored()
        {
            // With both Hostname and Title given, HostName is "fallback". TabTitle is
            // percent-decoded, "R%26D%3D1%2B1" giving "R&D=1+1", and the quotes around Filter are
            // removed.
            ProtocolHandlerManager.Process("rdm://find?Hostname=fallback&Title=plain&TabTitle=R%26D%3D1%2B1&Filter=\"a/b\"");
            Assert.Equal((ProtocolHandlerAction.Find, "fallback", "R&D=1+1", "a/b"), (AutoOpenManager.Action, AutoOpenManager.HostName, AutoOpenManager.TabTitle, AutoOpenManager.Filter));

            AutoOpenManager.Action = ProtocolHandlerAction.None;
            // An unknown action, and an open link whose title matches no entry, both leave the
            // action at None.
            ProtocolHandlerManager.Process("rdm://unknown?Host=x");
            ProtocolHandlerManager.Process("rdm://open?Title=nothing-to-open");
            Assert.Equal(ProtocolHandlerAction.None, AutoOpenManager.Action);

            DropBoxManager.OAuth2State = "expected";
            // The token after "#" is taken only when its state matches OAuth2State; the forged
            // state leaves the token null.
            ProtocolHandlerManager.Process("rdm://dropboxlogin#access_token=abc&state=forged");
            Assert.Null(DropBoxManager.DropboxAccessToken);
            ProtocolHandlerManager.Process("rdm://dropboxlogin#access_token=abc&state=expected");
            Assert.Equal("abc", DropBoxManager.DropboxAccessToken);
        }

        [Fact]
        public void EnumTextsAndLanguagesComeFromTheResources()
        {
            Assert.Equal(Daldevel.RemoteDesktopManager.Properties.BusinessResources.DefaultBoolean_Default, LocalizationManager.GetEnumText(DefaultBoolean.Default));
            Assert.Equal("Nebula", LocalizationManager.GetEnumText(LinuxUITheme.Nebula));
            var languages = LocalizationManager.LanguageInfos;
            // The first language has an empty culture name, and CreateCultureInfo maps that empty
            // name back to the original culture.
            Assert.Equal(string.Empty, languages[0].CultureName);
            Assert.Contains(languages, l => l.CultureName == "en");
            Assert.Equal(LocalizationManager.OriginalCultureInfo, LocalizationManager.CreateCultureInfo(string.Empty));
        }
    }
}
