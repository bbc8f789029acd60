using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What a user changes of an entry for the user alone.
    /// </summary>
    [Serializable]
    public class BaseConnectionOverride
    {
        public Guid ConnectionID { get; set; }
    }
}
