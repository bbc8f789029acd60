using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// The second factor a user has configured.
    /// </summary>
    [Serializable]
    public class TwoFactorEntity
    {
        /// <summary>
        /// The account of the second factor: an e-mail address or a Duo user name.
        /// </summary>
        public string AccountName { get; set; }

        public TwoFactorAuthenticationType TwoFactorAuthenticationType { get; set; }

        public Guid UserInfoID { get; set; }
    }
}
