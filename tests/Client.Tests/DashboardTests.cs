/*
 * Checks which dashboard the main window shows for the root, a folder, a credential and an entry
 * of an unsupported kind, and what the root overview lists. The constructor saves six connections
 * and refreshes the tree. These are three web entries that expire 2 days ago, in 10 days and in
 * 100 days, plus a folder holding a credential and an unsupported-kind entry. Dispose deletes
 * them, returns the selection to the root and clears the hidden dashboard warnings that one test
 * adds. Show and VisibleActions read the dashboard and its visible action titles, and are called
 * inside program.Run.
 */
namespace Client.Tests
{
    using System;
    using System.Linq;
    using Client.Views.Controls.Dashboard;
    using Client.Views.Dashboard;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Gtk;
    using Xunit;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    [Collection("Gtk")]
    public class DashboardTests : IDisposable
    {
        private readonly GtkProgram program;
        /// <summary>
        /// Three entries placed on either side of the root overview's expiring window.
        /// </summary>
        private readonly Connection expired;
        private readonly Connection expiring;
        private readonly Connection later;
        private readonly Connection folder;
        private readonly Connection credential;
        /// <summary>
        /// An entry of a kind with no dedicated dashboard, expected to get the
        /// unsupported-connection view.
        /// </summary>
        private readonly Connection unknown;

        public DashboardTests(GtkProgram program)
        {
            this.program = program;
            this.expired = Entry("Old portal", -2);
            this.expiring = Entry("Mail relay", 10);
            this.later = Entry("File share", 100);
            this.folder = new Connection { Name = "Racks", Group = "Racks", ConnectionType = ConnectionType.Group };
            this.credential = new Connection { Name = "Rack login", Group = "Racks", ConnectionType = ConnectionType.Credential };
            this.unknown = new Connection { Name = "Meeting", Group = "Racks", ConnectionType = ConnectionType.ZohoAssistSession };
            foreach (var connection in this.All)
            {
                DataSourceService.DataSource.SaveConnection(connection);
            }

            this.program.Run(() => UIManager.FrmMain.RefreshView(true));
        }

        /// <summary>
        /// Built fresh on each read from the six fields, so the constructor and Dispose walk the
        /// same list.
        /// </summary>
        private Connection[] All => new[] { this.expired, this.expiring, this.later, this.folder, this.credential, this.unknown };

        public void Dispose()
        {
            foreach (var connection in this.All)
            {
                DataSourceService.DataSource.DeleteConnection(connection);
            }

            this.program.Run(() =>
            {
                UIManager.FrmMain.RefreshView(true);
                UIManager.FrmMain.SelectConnection(Guid.Empty);
            });
            // The root test hides a warning through a navigation link. Clearing the list here
            // keeps that warning from staying hidden for later tests.
            OptionManager.Options.HiddenDashboardWarnings.Clear();
        }

        private static Connection Entry(string name, int expiresInDays)
        {
            var connection = new Connection { Name = name, ConnectionType = ConnectionType.WebBrowser };
            // Expiration is relative to DateTime.Now, so -2 gives an entry that expired two days
            // ago.
            connection.MetaInformation.Expiration = DateTime.Now.AddDays(expiresInDays);
            return connection;
        }

        private static BaseDashboardView Show(Guid id)
        {
            UIManager.FrmMain.SelectConnection(id);
            UIManager.FrmMain.RefreshDashboard();
            return Ui.Field<BaseDashboardView>(UIManager.FrmMain, "dashboard");
        }

        /// <summary>
        /// Only the titles of visible action items are returned. Hidden items in the list are
        /// skipped.
        /// </summary>
        private static string[] VisibleActions(BaseDashboardView dashboard)
            => Ui.Field<DashboardActionList>(dashboard, "actionList").Children.OfType<DashboardActionItem>()
                .Where(item => item.Visible).Select(item => Ui.Field<Label>(item, "lblTitle").Text).ToArray();

        [Fact]
        public void TheRootDashboardCountsAndListsTheEntriesAndItsLinksSelectThem()
        {
            var html = this.program.Run(() =>
            {
                Assert.IsType<DashboardRootView>(Show(Guid.Empty));
                return RootDashboardOverviewManager.GenerateHtml(false, false);
            });

            // Only the entry within the options' 30 days counts as expiring; folders are no entries.
            Assert.Contains("Old portal", html);
            // An expiring row links the entry name and shows its day count in a value span, here
            // 10 days.
            Assert.Contains("Mail relay</a><span class=\"value\">10 days</span>", html);
            // At 100 days the entry lies outside the window and is absent.
            Assert.DoesNotContain("File share", html);
            // Counts are given per kind: one folder and one credential.
            Assert.Contains("Group (1)", html);
            Assert.Contains("Credential (1)", html);

            // The entry's OpenEntry link is built, and the HTML must hold the entry's ID.
            // Navigating to the link must select that entry in the tree.
            var link = ProtocolHandlerManager.GenerateUri(this.expired, ProtocolHandlerAction.OpenEntry);
            Assert.Contains(this.expired.ID.ToString(), html);
            var selected = this.program.Run(() =>
            {
                NavigationInternalManager.Navigate(new Uri(link));
                return UIManager.FrmMain.TreeSource.CurrentConnection?.ID;
            });
            Assert.Equal(this.expired.ID, selected);

            // A HideWarning link with a warning key adds that key to the options' hidden warnings,
            // which Dispose clears.
            NavigationInternalManager.Navigate(new Uri(ProtocolHandlerManager.GenerateUriAction(ProtocolHandlerAction.HideWarning, "NetworkDriveWarning-1")));
            Assert.Contains("NetworkDriveWarning-1", OptionService.Options.HiddenDashboardWarnings);
        }

        [Fact]
        public void EachNodeGetsItsDashboardWithTheActionsOfTheSelection()
        {
            // Each Show replaces the dashboard, so its action titles are read right away, before
            // the next selection.
            var shown = this.program.Run(() =>
            {
                var group = Show(this.folder.ID);
                var groupActions = VisibleActions(group);
                var entry = Show(this.credential.ID);
                var entryActions = VisibleActions(entry);
                var other = Show(this.unknown.ID);
                return (group, groupActions, entry, entryActions, other);
            });

            Assert.IsType<DashboardGroupView>(shown.group);
            Assert.Contains("Properties", shown.groupActions);
            // Copy password belongs to entries and must be absent from the folder dashboard.
            Assert.DoesNotContain("Copy password", shown.groupActions);
            Assert.IsType<DashboardDataEntryView>(shown.entry);
            Assert.Contains("Copy password", shown.entryActions);
            Assert.IsType<DashboardUnsupportedConnectionView>(shown.other);
        }
    }
}
