/*
 * Drives the preferences window and the update window of a running GTK program, then checks what
 * reaches the options file by reloading it through OptionService.LoadOptions. Each test passes
 * work to GtkProgram.Run and registers a Ui.WhenShown handler before the window opens, so the
 * handler acts once the window appears. Private widgets are read and set by field name through
 * Ui.Field. The constructor snapshots both options files, and Dispose writes them back or deletes
 * them and then reloads options, so values one test saves don't reach the next.
 */
namespace Client.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using Client.Helpers;
    using Client.Views.Preferences;
    using Client.Windows;
    using Daldevel.RemoteDesktopManager;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Daldevel.Update;
    using Xunit;
    using CheckButton = global::Gtk.CheckButton;
    using ComboBox = global::Gtk.ComboBox;
    using Entry = global::Gtk.Entry;
    using Label = global::Gtk.Label;
    using MessageDialog = global::Gtk.MessageDialog;
    using ResponseType = global::Gtk.ResponseType;
    using Stack = global::Gtk.Stack;

    /// <summary>
    /// The preferences pages and the update window, through the options file. Each test
    /// gives back the options files and the options the program had.
    /// </summary>
    [Collection("Gtk")]
    public class PreferencesTests : IDisposable
    {
        private readonly GtkProgram program;
        /// <summary>
        /// The main options file and a sibling made by Path.ChangeExtension, so a file named x.cfg
        /// pairs with x.Extension.xml.
        /// </summary>
        private readonly string[] files = { FileService.CurrentOptionFileName, Path.ChangeExtension(FileService.CurrentOptionFileName, ".Extension.xml") };
        /// <summary>
        /// Holds one entry per element of files, at the same index; null marks a file that did not
        /// exist when the test began.
        /// </summary>
        private readonly string[] contents;

        public PreferencesTests(GtkProgram program)
        {
            this.program = program;
            // The constructor runs before any test body, so this captures the files as they were
            // before the test changes anything.
            this.contents = this.files.Select(file => File.Exists(file) ? File.ReadAllText(file) : null).ToArray();
        }

        public void Dispose()
        {
            for (var i = 0; i < this.files.Length; i++)
            {
                // A file that was absent before the test is deleted rather than left holding what
                // the test saved; File.Delete does not fail when the file is already gone.
                if (this.contents[i] == null)
                {
                    File.Delete(this.files[i]);
                }
                else
                {
                    File.WriteAllText(this.files[i], this.contents[i]);
                }
            }

            // Reloading after the restore makes the in-memory OptionManager.Options match the
            // files again; without it, later tests in the Gtk collection would see this test's
            // values.
            OptionService.LoadOptions();
        }

        [Fact]
        public void UserInterfacePagesAreSavedToTheOptionsFile()
        {
            // Values are captured inside the UI callback and asserted only after Run returns.
            string[] titles = null;
            bool themeNoticeShown = false, languageNoticeShown = false;
            this.program.Run(() =>
            {
                // The handler is registered first and the menu item is activated after it, because
                // the handler only acts on a window shown after registration.
                Ui.WhenShown<PreferencesWindow>(window =>
                {
                    // Pages are keyed by their widget Name, so the keys used below must match
                    // those names; ToDictionary throws if two pages share a name.
                    var pages = Ui.Field<Stack>(window, "stack").Children.Cast<BasePreferencesView>().ToDictionary(page => page.Name);
                    titles = pages.Values.Select(page => page.Title).ToArray();

                    Ui.Field<ComboBox>(pages["userInterface"], "cbLanguages").SetValue<LocalizationManager.LanguageInfo>(info => info.CultureName == "en");
                    // Read right after the language is chosen, because choosing it should make the
                    // restart notice visible.
                    languageNoticeShown = Ui.Field<Label>(pages["userInterface"], "txtLanguageChanges").Visible;
                    Ui.Field<ComboBox>(pages["userInterface"], "cbTheme").SetValue<LinuxUITheme>(value => value == LinuxUITheme.Dark);
                    themeNoticeShown = Ui.Field<Label>(pages["userInterface"], "txtThemeChanges").Visible;
                    Ui.Field<CheckButton>(pages["userInterface"], "chkMaskThePassword").Active = true;
                    Ui.Field<CheckButton>(pages["dashboard"], "chkAutoFocusDashboard").Active = true;
                    Ui.Field<CheckButton>(pages["favorites"], "chkShowFavoriteIcon").Active = true;
                    Ui.Field<ComboBox>(pages["taskbar"], "cbTrayiconVisibility").SetValue<UIElementVisibility>(value => value == UIElementVisibility.Never);
                    Ui.Field<CheckButton>(pages["taskbar"], "chkTrayiconIncludeVaults").Active = true;
                    Ui.Field<ComboBox>(pages["treeView"], "cbShortcutOverlay").SetValue<ShortcutOverlayMode>(value => value == ShortcutOverlayMode.Always);
                    Ui.Field<ComboBox>(pages["treeView"], "cbJumpDisplayClue").SetValue<JumpDisplayClue>(value => value == JumpDisplayClue.Never);
                    Ui.Field<CheckButton>(pages["treeView"], "chkDisableDragAndDrop").Active = true;
                    // OK saves every value set above; the assertions after Run expect each one in
                    // the file.
                    Ui.Button(window, UIResources.butOk).Click();
                });
                MenuTests.FindItem(UIResources.gbPreferences).Activate();
            });

            // Checks both which pages the stack holds and their order.
            Assert.Equal(new[] { UIResources.butUserInterface, UIResources.butDashboard, UIResources.butFavorites, UIResources.butTrayiconTaskbar, UIResources.butTreeView, UIResources.butTypes }, titles);
            Assert.True(themeNoticeShown && languageNoticeShown);
            // Reloading from disk makes the assertions check what was written, not only the object
            // in memory.
            OptionService.LoadOptions();
            var options = OptionManager.Options;
            Assert.Equal(("en", LinuxUITheme.Dark, true, true, true), (options.CurrentLanguage, options.LinuxTheme, options.SaveViewPasswordMaskPasswordState, options.AutoFocusDashboard, options.ShowFavoriteInConnectionList));
            Assert.Equal((UIElementVisibility.Never, true), (options.TrayiconVisibility, options.TrayiconIncludeVaults));
            Assert.Equal((ShortcutOverlayMode.Always, JumpDisplayClue.Never, true), (options.ShortcutOverlayMode, options.JumpDisplayClue, options.DisableDragAndDrop));
        }

        [Fact]
        public void SessionTypePageNeedsANumberInTheStartAtFormat()
        {
            string error = null;
            // suffixShown starts true, so the later False assertion passes only if the entry
            // really was read as hidden.
            bool formatShown = false, suffixShown = true, stillOpen = false;
            this.program.Run(() => Ui.WhenShown<PreferencesWindow>(window =>
            {
                var page = Ui.Field<Stack>(window, "stack").Children.Cast<BasePreferencesView>().Single(child => child.Name == "sessionType");
                Ui.Field<ComboBox>(page, "cbDataEntryAction").SetValue<DataEntryAction>(value => value == DataEntryAction.Start);
                Ui.Field<ComboBox>(page, "cbCredentialEntryAction").SetValue<CredentialEntryAction>(value => value == CredentialEntryAction.CopyPassword);
                Ui.Field<ComboBox>(page, "cbGroupEntryAction").SetValue<GroupEntryAction>(value => value == GroupEntryAction.OpenAll);
                // Choosing StartAtNumber is expected to show the format entry and hide the plain
                // suffix entry, which the two reads below record.
                Ui.Field<ComboBox>(page, "cbDuplicateEntrySuffixMethod").SetValue<DuplicateEntrySuffixMethod>(value => value == DuplicateEntrySuffixMethod.StartAtNumber);
                formatShown = Ui.Field<Entry>(page, "txtStartAtFormat").Visible;
                suffixShown = Ui.Field<Entry>(page, "txtDuplicateEntrySuffix").Visible;

                // This format has no digit, so OK is refused with a message box; " (copy 2)"
                // further down contains one and is accepted.
                Ui.Field<Entry>(page, "txtStartAtFormat").Text = " (copy)";
                // Registered before the click, so the refusal dialog is answered and its text is
                // kept for the assertion.
                Ui.WhenShown<MessageDialog>(dialog =>
                {
                    error = dialog.Text;
                    dialog.Respond(ResponseType.Ok);
                });
                Ui.Button(window, UIResources.butOk).Click();
                // The window is still visible after the refused OK, which shows the refusal kept
                // it open.
                stillOpen = window.Visible;

                Ui.Field<Entry>(page, "txtStartAtFormat").Text = " (copy 2)";
                Ui.Button(window, UIResources.butOk).Click();
            }));
            // Opened only after Run has registered the handler, so the handler fires when the
            // window appears.
            UIService.ShowPreferences();

            Assert.True(formatShown);
            Assert.False(suffixShown);
            Assert.Equal(MsgResources.DuplicateStartAtNumberFormatIsNotValid, error);
            Assert.True(stillOpen);
            OptionService.LoadOptions();
            var options = OptionManager.Options;
            Assert.Equal((DuplicateEntrySuffixMethod.StartAtNumber, " (copy 2)"), (options.DuplicateEntrySuffixMethod, options.DuplicateEntryStartAtFormat));
            Assert.Equal((DataEntryAction.Start, CredentialEntryAction.CopyPassword, GroupEntryAction.OpenAll), (options.DefaultDataEntryAction, options.DefaultCredentialEntryAction, options.DefaultGroupEntryAction));
        }

        [Fact]
        public void CancelAfterARefusedOkKeepsNothing()
        {
            // A serialized snapshot of all options, compared as a whole with a new snapshot at the
            // end.
            var before = SerializationManager.SaveObjectToString(OptionManager.Options);
            this.program.Run(() => Ui.WhenShown<PreferencesWindow>(window =>
            {
                var pages = Ui.Field<Stack>(window, "stack").Children.Cast<BasePreferencesView>().ToDictionary(page => page.Name);
                // Flips the current value, so any change that leaked into the options would alter
                // the serialized text.
                Ui.Field<CheckButton>(pages["favorites"], "chkShowFavoriteIcon").Active = !OptionManager.Options.ShowFavoriteInConnectionList;
                Ui.Field<ComboBox>(pages["sessionType"], "cbDuplicateEntrySuffixMethod").SetValue<DuplicateEntrySuffixMethod>(value => value == DuplicateEntrySuffixMethod.StartAtNumber);
                Ui.Field<Entry>(pages["sessionType"], "txtStartAtFormat").Text = " (copy)";
                Ui.WhenShown<MessageDialog>(dialog => dialog.Respond(ResponseType.Ok));
                // The format without a digit makes this OK fail and leaves the window open, so the
                // Cancel click below still reaches it; the handler above closes the message box.
                Ui.Button(window, UIResources.butOk).Click();
                Ui.Button(window, UIResources.butCancel).Click();
            }));
            UIService.ShowPreferences();

            // Equal serializations show that neither the refused OK nor Cancel changed any option.
            Assert.Equal(before, SerializationManager.SaveObjectToString(OptionManager.Options));
        }

        [Fact]
        public void UpdateWindowOpensAtStartForANewerVersionUntilSkippedAndVisitsTheFreeDownloadPage()
        {
            // The stand-in's file names the latest version; null is no file.
            bool Start(string version)
            {
                // Deleting first means each call starts with no file, so a null version really
                // leaves no update information.
                File.Delete(UpdateClient.FileName);
                if (version != null)
                {
                    // The doubled braces in the interpolated string produce literal JSON braces,
                    // and the history link is about:blank.
                    File.WriteAllText(UpdateClient.FileName, $"{{ \"Version\": \"{version}\", \"VersionHistoryUrl\": \"about:blank\" }}");
                }

                return this.program.Run(() =>
                {
                    var shown = false;
                    Ui.WhenShown<UpdateAvailableWindow>(window =>
                    {
                        shown = true;
                        // Skipping is what keeps a second call with the same version from showing
                        // the window.
                        Ui.Button(window, UIResources.butSkipThisVersion).Click();
                    });
                    Program.CheckForUpdate();
                    return shown;
                });
            }

            try
            {
                // Traced call by call: the newer version shows the window and is skipped; the same
                // version is not shown again because it was skipped; the running version is not
                // newer; with no file there is no window.
                Assert.Equal(new[] { true, false, false, false }, new[] { "2099.1.0", "2099.1.0", ApplicationManager.Version, null }.Select(Start).ToArray());
            }
            finally
            {
                // Runs even if the assertion fails, so later runs don't find an update file.
                File.Delete(UpdateClient.FileName);
            }

            // Intercepts the xdg-open command so WaitForArguments can report what it was called
            // with; the using declaration disposes it at the end of the test.
            using var opener = new FakeCommand("xdg-open");
            this.program.Run(() =>
            {
                // Built directly with a fixed version, so the update-file check plays no part in
                // this step.
                var window = new UpdateAvailableWindow(new Version(2025, 3, 1), "about:blank");
                window.Show();
                Ui.Button(window, UIResources.butVisitWebsite).Click();
                window.Destroy();
            });
            // The website button opens the free download page from the product descriptor, not the
            // history link given to the window.
            Assert.Equal(new[] { ApplicationManager.Descriptor.WebSiteDownloadFree }, opener.WaitForArguments());
        }
    }
}
