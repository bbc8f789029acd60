namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The application credentials a scripting session signs in to a data source with.
    /// </summary>
    public class DataSourcePowerShellCredentials
    {
        public string DataSourceID { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }
    }
}
