namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// The Azure application a server signs its users in with.
    /// </summary>
    public class WebServerInfo
    {
        public string AzureClientID { get; set; }

        public string AzureTenantID { get; set; }
    }
}
