using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The overrides each user makes to entries.
    /// </summary>
    public class ConnectionOverrideSubDataSource : SubDataSource
    {
        /// <summary>
        /// The overrides of the signed-in user.
        /// </summary>
        public virtual IEnumerable<BaseConnectionOverride> GetConnectionOverrides() => Array.Empty<BaseConnectionOverride>();
    }
}
