using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// The answer of a server to saving one entry.
    /// </summary>
    [Serializable]
    public class SaveConnectionResultEntity : BaseResultEntity
    {
        /// <summary>
        /// True when the entry was already on the server before this save; null when the save failed.
        /// </summary>
        public bool? Exists { get; set; }
    }
}
