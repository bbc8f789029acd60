namespace Client.Views.DataSources
{
    using Client.Helpers;
    using Daldevel.RemoteDesktopManager.Business.DataSources;

    /// <summary>
    /// The panel of a DaldevelOnlineDrive data source: its name.
    /// </summary>
    public class DODConnectionView : NamedDataSourceView
    {
        public DODConnectionView(BaseConnectionDataSource dataSource, bool isReadOnly) : base(dataSource, isReadOnly, BuilderHelper.CreateBuilder())
        {
        }
    }
}
