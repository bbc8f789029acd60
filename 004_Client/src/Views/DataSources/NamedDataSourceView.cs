namespace Client.Views.DataSources
{
    using Client.Helpers;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;
    using UI = Gtk.Builder.ObjectAttribute;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// A data source panel that starts with the name of the data source; the kinds that have no
    /// other setting show only it. Its layout is the one of the panel class, whose root is
    /// "MainWidget". The panel writes its fields to the data source only in <see cref="Save"/>.
    /// </summary>
    public class NamedDataSourceView : BaseDataSourceView
    {
        [UI]
        private readonly Entry txtName = null;

        protected NamedDataSourceView(BaseConnectionDataSource dataSource, bool isReadOnly, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            this.Translate();
            this.ConnectionDataSource = dataSource;
            this.txtName.Text = dataSource.Name ?? string.Empty;
            this.Sensitive = !isReadOnly;
        }

        public override DataSourceType DataSourceType => this.ConnectionDataSource.DataSourceType;

        /// <summary>
        /// The name typed, without the spaces around it.
        /// </summary>
        protected string DataSourceName => this.txtName.Text.Trim();

        public override void Save()
        {
            this.ConnectionDataSource.Name = this.DataSourceName;
        }

        /// <summary>
        /// A data source needs a name; otherwise the user is told.
        /// </summary>
        public override bool ValidateDataSource()
        {
            return this.Require(this.DataSourceName, MsgResources.TheNameIsRequired);
        }

        /// <summary>
        /// True when the value is given; otherwise the message is shown.
        /// </summary>
        protected bool Require(string value, string message)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                return true;
            }

            UIManager.ShowValidationMessage(message);
            return false;
        }
    }
}
