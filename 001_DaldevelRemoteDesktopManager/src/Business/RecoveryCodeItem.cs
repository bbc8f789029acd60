using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A recovery code of an entry's one-time password, kept in its meta information.
    /// </summary>
    [Serializable]
    public class RecoveryCodeItem
    {
    }
}
