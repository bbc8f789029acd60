// The preferences pages name this enum without importing its namespace.
global using DuplicateEntrySuffixMethod = Daldevel.RemoteDesktopManager.Business.DuplicateEntrySuffixMethod;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How the name of a duplicated entry is made: a fixed suffix, or a number counted up from a format.
    /// </summary>
    public enum DuplicateEntrySuffixMethod
    {
        Suffix,
        StartAtNumber,
    }
}
