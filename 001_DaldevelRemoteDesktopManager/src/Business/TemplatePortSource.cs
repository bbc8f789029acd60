namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Which port an entry made from a template uses: the one given with the host, else the template's, or always the template's.
    /// </summary>
    public enum TemplatePortSource
    {
        Normal,
        Template,
    }
}
