namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Which Bitwarden server a Bitwarden credential signs in to.
    /// </summary>
    public enum BitwardenHostMode
    {
        BitwardenWeb,
        SelectHost,
    }
}
