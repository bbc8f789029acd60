using System;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// How the options files are protected; they are written as plain XML in the user's folders.
    /// </summary>
    [Serializable]
    public class OptionEncryption
    {
    }
}
