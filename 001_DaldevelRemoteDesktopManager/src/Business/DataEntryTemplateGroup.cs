namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The group a login template is listed under.
    /// </summary>
    public enum DataEntryTemplateGroup
    {
        Other,
        Bank,
        Email,
        Social,
        Shopping,
    }
}
