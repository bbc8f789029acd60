namespace Client.Views.DataSources
{
    using Client.Helpers;
    using Daldevel.RemoteDesktopManager.Business.DataSources;

    /// <summary>
    /// The panel of a Hub data source: its name.
    /// </summary>
    public class HubConnectionView : NamedDataSourceView
    {
        public HubConnectionView(BaseConnectionDataSource dataSource, bool isReadOnly) : base(dataSource, isReadOnly, BuilderHelper.CreateBuilder())
        {
        }
    }
}
