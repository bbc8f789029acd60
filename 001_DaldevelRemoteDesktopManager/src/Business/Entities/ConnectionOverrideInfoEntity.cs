using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// The overrides a user made to entries, saved for that user.
    /// </summary>
    [Serializable]
    public class ConnectionOverrideInfoEntity
    {
        public string Data { get; set; }

        /// <summary>
        /// The user the overrides belong to.
        /// </summary>
        public Guid ID { get; set; }
    }
}
