using System;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Server.Models;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What a server answers to a sign-in: the outcome, the signed-in user and the server's
    /// version, information and subscription end.
    /// </summary>
    public class RDMSLoginInfo
    {
        public RDMSLoginInfo()
        {
        }

        public RDMSLoginInfo(ServerLoginResult result)
        {
            this.Result = result;
        }

        public string ErrorMessage { get; set; }

        public ServerLoginResult Result { get; set; }

        public DateTime? ServerExpiration { get; set; }

        public WebServerInfo ServerInfo { get; set; }

        public string ServerVersion { get; set; }

        public UserEntity User { get; set; }
    }
}
