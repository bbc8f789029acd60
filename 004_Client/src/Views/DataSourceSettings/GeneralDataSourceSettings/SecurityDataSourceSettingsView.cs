using Client.Helpers;
using Client.Interfaces;
using Gtk;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Client.Views.DataSourceSettings.GeneralDataSourceSettings
{
    /// <summary>
    /// Settings page for the security of the data source: whether entries may use their password
    /// as a variable and whether security groups (legacy security) secure the entries. Values are
    /// read once on construction and written back only when Save is called.
    /// </summary>
    public class SecurityDataSourceSettingsView : Gtk.Frame, ISettingPage
    {
        [Builder.Object] private readonly CheckButton chkAllowPasswordVariable;
        [Builder.Object] private readonly CheckButton chkUseLegacySecurity;

        private readonly BaseConnectionDataSource dataSource;

        public SecurityDataSourceSettingsView(BaseConnectionDataSource dataSource) : this(dataSource, BuilderHelper.CreateBuilder())
        {
        }

        private SecurityDataSourceSettingsView(BaseConnectionDataSource dataSource, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.dataSource = dataSource;

            var settings = dataSource.GetDataSourceSettings();
            // The checkbox shows the positive form, so it is inverted against the stored Disable
            // flag here and in Save.
            this.chkAllowPasswordVariable.Active = !settings.DisablePasswordVariable;
            this.chkUseLegacySecurity.Active = settings.UseLegacySecurity;
        }

        public bool Save()
        {
            var settings = this.dataSource.GetDataSourceSettings().Clone();
            settings.DisablePasswordVariable = !this.chkAllowPasswordVariable.Active;
            settings.UseLegacySecurity = this.chkUseLegacySecurity.Active;

            DataSourceManager.SaveDataSourceSettings(this.dataSource, settings);

            return true;
        }
    }
}
