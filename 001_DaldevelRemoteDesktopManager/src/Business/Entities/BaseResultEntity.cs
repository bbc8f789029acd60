using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// The answer of a server to a change: the outcome and, on failure, why.
    /// </summary>
    [Serializable]
    public class BaseResultEntity
    {
        public string ErrorMessage { get; set; }

        public SaveResult Result { get; set; }
    }
}
