using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A one-time recovery code of an account, kept with the entry's one-time password.
    /// </summary>
    [Serializable]
    public class RecoveryCodeItem
    {
        public string Code { get; set; }

        /// <summary>
        /// The code was spent; a code works once.
        /// </summary>
        public bool Used { get; set; }
    }
}
