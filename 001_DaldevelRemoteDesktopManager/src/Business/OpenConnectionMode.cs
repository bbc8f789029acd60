namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How an entry is asked to open. The names that ask for the same thing share one value: an outside program (External), a tab of the program (Embedded).
    /// </summary>
    public enum OpenConnectionMode
    {
        Normal,
        Display,
        Preconnect,
        External,
        ExternalApplication = External,
        ExternalWindow = External,
        Embedded,
        ExecuteEmbedded = Embedded,
        InternalApp = Embedded,
    }
}
