/*
 * Lists an entry's activity log once, at construction: each log from the data source becomes a row
 * of start time, user and message, shown in a three-column tree view inside this scrolled window;
 * the list is not refreshed afterwards.
 */
namespace Client.Views.Dashboard
{
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;

    /// <summary>
    /// The activity log of an entry, one line a log: date, user and what was done.
    /// </summary>
    public class ConnectionLogListView : ScrolledWindow
    {
        public ConnectionLogListView(Connection connection)
        {
            var store = new ListStore(typeof(string), typeof(string), typeof(string));
            foreach (var log in ConnectionManager.DataSource.Log.GetConnectionLogs(connection))
            {
                store.AppendValues(log.StartDateTime.ToString(LocalizationManager.CurrentDateFormat + " HH:mm"), log.Username, log.Message);
            }

            var tree = new TreeView(store);
            // The last argument picks the store column shown, so it must match the order of the
            // values appended above.
            tree.AppendColumn(UIResources.lblDate, new CellRendererText(), "text", 0);
            tree.AppendColumn(UIResources.lblUserName, new CellRendererText(), "text", 1);
            tree.AppendColumn(UIResources.lblMessage, new CellRendererText(), "text", 2);
            this.Add(tree);
            this.ShowAll();
        }
    }
}
