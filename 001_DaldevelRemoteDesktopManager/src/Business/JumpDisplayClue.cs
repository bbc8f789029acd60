// The preferences pages name this enum without importing its namespace.
global using JumpDisplayClue = Daldevel.RemoteDesktopManager.Business.JumpDisplayClue;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// When the tree shows the clue of an entry reached through a jump host.
    /// </summary>
    public enum JumpDisplayClue
    {
        Default,
        Always,
        Never,
    }
}
