/*
 * Runs the single clipboard action of the bank entry type against a bank entry and checks its
 * three effects. The account number must land on the clipboard, exactly one audit must be raised,
 * and a tray tooltip naming the action must be shown. The audit and tooltip handlers hook static
 * events, so they are added for this test only and removed in finally, which keeps them from
 * firing for other tests in the shared Gtk collection.
 */
namespace Client.Tests.Business
{
    using System.Collections.Generic;
    using System.Linq;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Xunit;

    [Collection("Gtk")]
    public class ClipboardActionTests
    {
        /// <summary>
        /// The shared Gtk fixture; the clipboard is read back through its Run method.
        /// </summary>
        private readonly GtkProgram program;

        public ClipboardActionTests(GtkProgram program) => this.program = program;

        [Fact]
        public void CopyingTheAccountNumberFillsTheClipboardWritesTheAuditAndShowsATooltip()
        {
            var bank = new Connection { Name = "Savings", ConnectionType = ConnectionType.DataEntry };
            // The entry must declare the bank type here; a data entry without it leaves the action
            // disabled, as the first assert shows.
            bank.DataEntry.ConnectionTypeInfos = new[] { new DataEntryConnectionTypeInfo { DataEntryConnectionType = DataEntryConnectionType.Bank } };
            bank.DataEntry.BankAccountNumber = "12-345";
            // Single also checks that the bank type offers exactly one clipboard action.
            var action = DataEntryConnectionTypeService.Find(DataEntryConnectionType.Bank, null).ClipboardCustomActions.Single();
            var audits = new List<string>();
            var tooltips = new List<string>();
            // Only the label is kept, because the test counts audits and does not inspect them.
            void OnAudit(Connection connection, string label, OpenSessionComment comment) => audits.Add(label);
            void OnTooltip(string title, string message, Daldevel.Drawing.Image image) => tooltips.Add(message);
            DataEntryConnectionTypeService.Audited += OnAudit;
            TrayNotifierService.StatusToolTipShown += OnTooltip;
            try
            {
                Assert.False(action.IsEnabled(new Connection { ConnectionType = ConnectionType.DataEntry }));
                Assert.True(action.IsEnabled(bank));
                Assert.True(action.Execute(bank));
                Assert.Equal("12-345", this.program.Run(() => ClipboardManager.GetText()));
                Assert.Single(audits);
                // The tooltip message must contain the action's text.
                Assert.Contains(action.Text, tooltips.Single());
            }
            finally
            {
                DataEntryConnectionTypeService.Audited -= OnAudit;
                TrayNotifierService.StatusToolTipShown -= OnTooltip;
            }
        }
    }
}
