namespace Client.Views.DataSources
{
    using Client.Helpers;
    using Daldevel.RemoteDesktopManager.Business.DataSources;

    /// <summary>
    /// The panel of a DropBox data source: its name.
    /// </summary>
    public class DropboxConnectionView : NamedDataSourceView
    {
        public DropboxConnectionView(BaseConnectionDataSource dataSource, bool isReadOnly) : base(dataSource, isReadOnly, BuilderHelper.CreateBuilder())
        {
        }
    }
}
