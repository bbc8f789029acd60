namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What a Duo check needs: the user, and the keys of the Duo application when the program
    /// calls Duo itself.
    /// </summary>
    public class DuoData
    {
        public DuoData(string username)
        {
            this.Username = username;
        }

        public DuoData(string integrationKey, string secretKey, string apiHostname, string username)
        {
            this.IntegrationKey = integrationKey;
            this.SecretKey = secretKey;
            this.ApiHostname = apiHostname;
            this.Username = username;
        }

        public string ApiHostname { get; }

        public string IntegrationKey { get; }

        public string SecretKey { get; }

        public string Username { get; }
    }
}
