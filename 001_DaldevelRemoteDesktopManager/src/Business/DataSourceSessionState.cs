namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What a signed-in session of a data source keeps while the program runs.
    /// </summary>
    public class DataSourceSessionState
    {
        public string DataSourceID { get; set; }
    }
}
