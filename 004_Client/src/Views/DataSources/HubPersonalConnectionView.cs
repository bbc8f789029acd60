namespace Client.Views.DataSources
{
    using Client.Helpers;
    using Daldevel.RemoteDesktopManager.Business.DataSources;

    /// <summary>
    /// The panel of a personal Hub data source: its name.
    /// </summary>
    public class HubPersonalConnectionView : NamedDataSourceView
    {
        public HubPersonalConnectionView(BaseConnectionDataSource dataSource, bool isReadOnly) : base(dataSource, isReadOnly, BuilderHelper.CreateBuilder())
        {
        }
    }
}
