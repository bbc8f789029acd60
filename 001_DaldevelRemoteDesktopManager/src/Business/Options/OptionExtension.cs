using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// Options that other parts of the program keep for themselves, saved beside the options.
    /// </summary>
    [Serializable]
    public class OptionExtension
    {
        /// <summary>
        /// The system messages the user asked not to see again.
        /// </summary>
        public List<IgnoredSystemMessageInfo> IgnoredSystemMessageList { get; set; } = new List<IgnoredSystemMessageInfo>();

        /// <summary>
        /// The encrypted configuration of the Keeper client.
        /// </summary>
        public string KeeperJsonConfiguration { get; set; }

        /// <summary>
        /// The refresh tokens of the sign-in service, one per user name.
        /// </summary>
        public List<LucidRefreshToken> LucidRefreshTokens { get; set; } = new List<LucidRefreshToken>();
    }
}
