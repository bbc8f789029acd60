using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The policy in force.
    /// </summary>
    static class PolicyManager
    {
        internal static Policy Policy { get; } = new Policy();
    }
}
