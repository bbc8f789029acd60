using System;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// The refresh token of the sign-in service kept for a user.
    /// </summary>
    [Serializable]
    public class LucidRefreshToken
    {
        public string UserName { get; set; }

        public string Token { get; set; }
    }
}
