namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The protocol of one knock of a port-knocking sequence.
    /// </summary>
    public enum PortKnockProtocolType
    {
        NoPortKnock,
        TCP,
        UDP,
    }
}
