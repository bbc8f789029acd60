namespace Client.Views.DataSources
{
    using Client.Helpers;
    using Daldevel.RemoteDesktopManager.Business.DataSources;

    /// <summary>
    /// The panel of a Google Drive data source: its name.
    /// </summary>
    public class GoogleDriveConnectionView : NamedDataSourceView
    {
        public GoogleDriveConnectionView(BaseConnectionDataSource dataSource, bool isReadOnly) : base(dataSource, isReadOnly, BuilderHelper.CreateBuilder())
        {
        }
    }
}
