using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An earlier password of an entry, from one version of it.
    /// </summary>
    public class PasswordHistory
    {
        public bool IsRevealed { get; set; }

        /// <summary>
        /// The version the password comes from.
        /// </summary>
        public string ItemID { get; set; }

        public string LoggedModifiedBy { get; set; }

        public DateTime ModifiedDateTime { get; set; }

        /// <summary>
        /// The date of the change as text; null when it has none.
        /// </summary>
        public string ModifiedDateTimeString => this.ModifiedDateTime == default ? null : this.ModifiedDateTime.ToString("s");

        /// <summary>
        /// The password as that version kept it: encrypted until resolved.
        /// </summary>
        public string Password { get; set; }
    }
}
