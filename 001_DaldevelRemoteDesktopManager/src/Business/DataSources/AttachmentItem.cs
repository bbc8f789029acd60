namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A file attached to an entry, as its data source lists it.
    /// </summary>
    public class AttachmentItem
    {
    }
}
