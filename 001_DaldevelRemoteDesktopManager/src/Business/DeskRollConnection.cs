using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a DeskRoll entry.
    /// </summary>
    [Serializable]
    public class DeskRollConnection : WebConnection
    {
    }
}
