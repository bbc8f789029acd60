namespace Client.Views.DataSourceSettings
{
    using Client.Interfaces;
    using Gtk;

    /// <summary>
    /// A page of the data source settings window that this program does not have. It stays
    /// hidden, so the window shows and switches between the pages it has, and it saves nothing.
    /// </summary>
    public class MissingDataSourceSettingsView : Box, ISettingPage
    {
        protected MissingDataSourceSettingsView() : base(Orientation.Vertical, 0)
        {
            this.NoShowAll = true;
            this.Visible = false;
        }

        public bool Save() => true;
    }
}
