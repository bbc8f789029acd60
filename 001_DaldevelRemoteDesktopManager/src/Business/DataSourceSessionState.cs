using System.Security;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What a signed-in session of a data source keeps while the program runs.
    /// </summary>
    public class DataSourceSessionState
    {
        public string DataSourceID { get; set; }

        public DataSourceSessionState()
        {
        }

        public DataSourceSessionState(string dataSourceID, string userName, string domain, SecureString password)
        {
            this.DataSourceID = dataSourceID;
            this.UserName = userName;
            this.Domain = domain;
            this.Password = password;
        }

        public string Domain { get; set; }

        public SecureString Password { get; set; }

        public string UserName { get; set; }
    }
}
