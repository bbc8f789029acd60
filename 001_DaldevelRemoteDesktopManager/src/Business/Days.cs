using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Days of the week, combined as flags.
    /// </summary>
    [Flags]
    public enum Days
    {
        None = 0,
        Monday = 1,
        Tuesday = 2,
        Wednesday = 4,
        Thursday = 8,
        Friday = 16,
        Saturday = 32,
        Sunday = 64,
    }
}
