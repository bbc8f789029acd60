using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An address that counts as the same site as a web entry's own.
    /// </summary>
    [Serializable]
    public class EquivalentUrlItem
    {
        public string Url { get; set; }
    }
}
