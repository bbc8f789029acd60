namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Who may grant temporary access to an entry: as the root says, administrators only, or the listed users and roles.
    /// </summary>
    public enum TemporaryAccessAuthorizer
    {
        Default,
        AdminOnly,
        Custom,
    }
}
