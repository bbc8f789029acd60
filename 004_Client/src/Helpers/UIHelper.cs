namespace Client.Helpers
{
    using System.Collections.Generic;
    using System.Linq;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Managers;

    /// <summary>
    /// Lists of entries the windows offer to pick from.
    /// </summary>
    public static class UIHelper
    {
        /// <summary>
        /// The entries of the engine another entry can take its one-time password from, by full
        /// name; none without an engine.
        /// </summary>
        public static List<Connection> GetAvailableOTPEntries(ConnectionEngine engine)
            => engine == null ? new List<Connection>() : engine.OTPCredentials.OrderBy(c => c.NameFull, System.StringComparer.CurrentCultureIgnoreCase).ToList();
    }
}
